using RalsaRex.Models;
using System.Collections.Generic;

namespace RalsaRex.Utils
{
	public class ListUtils
	{
		/// <summary>
		/// Replaces only the first item whose Id matches and changes the given list in place; when
		/// nothing matches the list comes back unchanged.
		/// </summary>
		public static List<Boletos> ActualizarBoletoEnListado(Boletos jugada, List<Boletos> listado)
		{
			//Recorrer todo el listado hasta encontrar el boleto del que viene la informacion
			//Sustituir el boleto que tenemos en el listado por la jugada que viene
			//Sustituir la lista de boletos con el boleto modificado
			for (int i = 0; i < listado.Count; i++)
			{
				if (jugada.Id == listado[i].Id)
				{
					listado[i] = jugada;
					break;
				}
			}
			return listado;
		}
	}
}
