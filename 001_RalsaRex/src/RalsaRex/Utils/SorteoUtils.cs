/*
 * Returns true unless fecha equals a sorteo's fecha after index 0; index 0 is never compared.
 */
using RalsaRex.Enums;
using RalsaRex.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalsaRex.Utils
{
	public class SorteoUtils
	{
		public static bool EsPrimeraFecha(List<Juegos> sorteos, string fecha)
		{
			for (int total = sorteos.Count, i = 1; i < total; i++)
			{
				if (fecha == sorteos[i].fecha)
				{
					return false;
				}
			}
			return true;
		}
	}
}
