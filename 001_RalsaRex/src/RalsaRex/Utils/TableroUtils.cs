/*
 * Decides whether another number may be marked on a board and generates random picks for each
 * game. PuedeAnyadirCasilla chooses per-game limits and passes them to ResultadoAnyadirCasilla,
 * which applies the first limit to board 0 and the second to any other board. The generators share
 * one static Random instance.
 */
using RalsaRex.Enums;
using RalsaRex.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RalsaRex.Utils
{
	public class TableroUtils
	{
		/// <summary>
		/// Board 0 limits are 11, 11, 10 and 5, and other boards 6, 5, 5 and 2. E.g. Gordo with 4
		/// marked on board 1: 4 &lt; 5 gives true. Unlisted games give false.
		/// </summary>
		public static bool PuedeAnyadirCasilla(TipoJuego juego, int casillas, int tablero)
		{
			switch (juego)
			{
				case TipoJuego.Bonoloto:
				case TipoJuego.Primitiva:
					return ResultadoAnyadirCasilla(tablero, casillas, 11, 6);
				case TipoJuego.Gordo:
					return ResultadoAnyadirCasilla(tablero, casillas, 11, 5);
				case TipoJuego.Euromillones:
					return ResultadoAnyadirCasilla(tablero, casillas, 10, 5);
				case TipoJuego.EuromillonesStars:
					return ResultadoAnyadirCasilla(tablero, casillas, 5, 2);
			}
			return false;
		}

		/// <summary>
		/// Returns true while items is below the board's limit; any nonzero tablero, negative
		/// included, uses max2.
		/// </summary>
		public static bool ResultadoAnyadirCasilla(int tablero, int items, int max1, int max2)
		{
			if (tablero == 0)
			{
				if (items >= max1)
				{
					return false;
				}
			}
			else
			{
				if (items >= max2)
				{
					return false;
				}
			}
			return true;
		}

		#region Generadores de numeros aleatorios		
		private static System.Random rnd = new System.Random();
		public static List<int> BonolotoPrimitivaAleatorio(int contador = 6)
		{
			Task.Delay(10);
			List<int> numerosElegidos = new List<int>();

			int numeroAleatorio = -1;
			for (int rep = 0; rep < contador; rep++)
			{
				do
				{
					// The upper bound of Next is exclusive, so values run from 1 to 49; a repeat
					// is redrawn, which requires contador to be at most 49.
					numeroAleatorio = rnd.Next(1, 50);
				}
				while (numerosElegidos.Contains(numeroAleatorio));
				numerosElegidos.Add(numeroAleatorio);
			}
			return numerosElegidos;
		}

		public static List<int> ElGordoAleatorio(int contador = 5)
		{
			List<int> numerosElegidos = new List<int>();

			int numeroAleatorio = -1;
			for (int rep = 0; rep < contador; rep++)
			{
				do
				{
					// Draws distinct values from 1 to 54.
					numeroAleatorio = rnd.Next(1, 55);
				}
				while (numerosElegidos.Contains(numeroAleatorio));
				numerosElegidos.Add(numeroAleatorio);
			}
			// One extra value from 0 to 9 (the clave) is always appended after the main numbers, so the list
			// has contador + 1 items and this last one may repeat a main number.
			numeroAleatorio = rnd.Next(0, 10);
			numerosElegidos.Add(numeroAleatorio);
			return numerosElegidos;
		}

		public static List<int> EuromillonesAleatorio(int contadorN = 5)
		{
			List<int> numerosElegidos = new List<int>();

			int numeroAleatorio = -1;
			for (int rep = 0; rep < contadorN; rep++)
			{
				do
				{
					// Draws distinct values from 1 to 50, so contadorN must be at most 50.
					numeroAleatorio = rnd.Next(1, 51);
				}
				while (numerosElegidos.Contains(numeroAleatorio));
				numerosElegidos.Add(numeroAleatorio);
			}

			return numerosElegidos;
		}

		public static List<int> EuromillonesEstrellasAleatorio(int contadorE = 2)
		{
			int max = 13;
			List<int> numerosElegidos = new List<int>();

			int numeroAleatorio = -1;
			for (int rep = 0; rep < contadorE; rep++)
			{
				do
				{
					// Yields values from 1 to 12, so contadorE above 12 cannot finish.
					numeroAleatorio = rnd.Next(1, max);
				}
				while (numerosElegidos.Contains(numeroAleatorio));
				numerosElegidos.Add(numeroAleatorio);
			}
			return numerosElegidos;
		}
		#endregion
	}
}
