/*
 * Maps a game and a zero-based prize position to a label for that prize category. ObtenerCategoria
 * and ObtenerCategoriaNueva are parallel lookup tables that differ in wording and in which game
 * keys they accept. The first keys its six-row table on Bonoloto, and the second keys the same
 * rows on BonolotoPrimitiva. Each returns "-" for a position outside a known game's rows,
 * including negatives, and "Sin implementar" for any game without a table.
 */
using RalsaRex.Enums;
using RalsaRex.Models;

namespace RalsaRex.Utils
{
	public class EscrutinioUtils
	{
		/// <summary>
		/// Positions follow prize order from the top category down, so the caller's index must
		/// match that order; e.g. Primitiva position 2 gives "Categoría (5 aciertos + compl.)",
		/// while Bonoloto position 2 gives "Categoría (5 aciertos)".
		/// </summary>
		public static string ObtenerCategoria(TipoJuego juego, int posicion)
		{
			if (juego == TipoJuego.Bonoloto)
			{
				switch (posicion)
				{
					// Bonoloto has six rows, 0 to 5, with Reintegro last at 5.
					case 0:
						return "Especial (6)";
					case 1:
						return "Categoría (5 aciertos + compl.)";
					case 2:
						return "Categoría (5 aciertos)";
					case 3:
						return "Categoría (4 aciertos)";
					case 4:
						return "Categoría (3 aciertos)";
					case 5:
						return "Reintegro";
					default:
						return "-";
				}
			}
			else if (juego == TipoJuego.Primitiva)
			{
				// Primitiva has one row more than Bonoloto because of the special category at 0,
				// which pushes Reintegro to 6.
				switch (posicion)
				{
					case 0:
						return "Especial (6 + R)";
					case 1:
						return "Categoría (6 aciertos)";
					case 2:
						return "Categoría (5 aciertos + compl.)";
					case 3:
						return "Categoría (5 aciertos)";
					case 4:
						return "Categoría (4 aciertos)";
					case 5:
						return "Categoría (3 aciertos)";
					case 6:
						return "Reintegro";
					default:
						return "-";
				}
			}
			else if (juego == TipoJuego.Gordo)
			{
				// El Gordo has nine rows, 0 to 8, alternating with and without the Clave from 5
				// down to 2 hits.
				switch (posicion)
				{
					case 0:
						return "Categoría (5 aciertos + Clave)";
					case 1:
						return "Categoría (5 aciertos)";
					case 2:
						return "Categoría (4 aciertos + Clave)";
					case 3:
						return "Categoría (4 aciertos)";
					case 4:
						return "Categoría (3 aciertos + Clave)";
					case 5:
						return "Categoría (3 aciertos)";
					case 6:
						return "Categoría (2 aciertos + Clave)";
					case 7:
						return "Categoría (2 aciertos)";
					case 8:
						return "Reintegro";
					default:
						return "-";
				}

			}
			else if (juego == TipoJuego.Euromillones)
			{
				// The rows are not grouped by hit count: position 5 is 3+2, ahead of position 6,
				// which is 4+0, and position 10 (1+2) comes before 11 (2+1).
				switch (posicion)
				{
					case 0:
						return "Categoría (5 aciertos + 2)";
					case 1:
						return "Categoría (5 aciertos + 1)";
					case 2:
						return "Categoría (5 aciertos + 0)";
					case 3:
						return "Categoría (4 aciertos + 2)";
					case 4:
						return "Categoría (4 aciertos + 1)";
					case 5:
						return "Categoría (3 aciertos + 2)";
					case 6:
						return "Categoría (4 aciertos + 0)";
					case 7:
						return "Categoría (2 aciertos + 2)";
					case 8:
						return "Categoría (3 aciertos + 1)";
					case 9:
						return "Categoría (3 aciertos + 0)";
					case 10:
						return "Categoría (1 aciertos + 2)";
					case 11:
						return "Categoría (2 aciertos + 1)";
					case 12:
						return "Categoría (2 aciertos + 0)";
					default:
						return "-";
				}
			}
			else if (juego == TipoJuego.Quiniela)
			{
				// The Quiniela rows run from the Pleno al 15 at 0 down to 10 hits at 5.
				switch (posicion)
				{
					case 0:
						return "Pleno al 15";
					case 1:
						return "Aciertos: 14";
					case 2:
						return "Aciertos: 13";
					case 3:
						return "Aciertos: 12";
					case 4:
						return "Aciertos: 11";
					case 5:
						return "Aciertos: 10";
					default:
						return "-";
				}
			}

			// Reached by every game value not tested above, including EuromillonesStars and
			// BonolotoPrimitiva.
			return "Sin implementar";
		}

		/// <summary>
		/// Uses the same position order as ObtenerCategoria for each game but shorter labels,
		/// writing "+ C" and "+ 1" where the other method writes "+ compl." and "+ Clave".
		/// </summary>
		public static string ObtenerCategoriaNueva(TipoJuego juego, int posicion)
		{
			// A plain Bonoloto value is not matched here and falls through to "Sin implementar".
			if (juego == TipoJuego.BonolotoPrimitiva)
			{
				switch (posicion)
				{
					case 0:
						return "(6 Aciertos)";
					case 1:
						return "(5 aciertos + C)";
					case 2:
						return "(5 aciertos)";
					case 3:
						return "(4 aciertos)";
					case 4:
						return "(3 aciertos)";
					case 5:
						return "Reintegro";
					default:
						return "-";
				}
			}
			else if (juego == TipoJuego.Primitiva)
			{
				switch (posicion)
				{
					case 0:
						return "Especial (6 aciertos + R)";
					case 1:
						return "(6 aciertos)";
					case 2:
						return "(5 aciertos + C)";
					case 3:
						return "(5 aciertos)";
					case 4:
						return "(4 aciertos)";
					case 5:
						return "(3 aciertos)";
					case 6:
						return "Reintegro";
					default:
						return "-";
				}
			}
			else if (juego == TipoJuego.Gordo)
			{
				switch (posicion)
				{
					case 0:
						return "(5 aciertos + 1)";
					case 1:
						return "(5 aciertos)";
					case 2:
						return "(4 aciertos + 1)";
					case 3:
						return "(4 aciertos)";
					case 4:
						return "(3 aciertos + 1)";
					case 5:
						return "(3 aciertos)";
					case 6:
						return "(2 aciertos + 1)";
					case 7:
						return "(2 aciertos)";
					case 8:
						return "Reintegro";
					default:
						return "-";
				}

			}
			else if (juego == TipoJuego.Euromillones)
			{
				switch (posicion)
				{
					case 0:
						return "(5 aciertos + 2)";
					case 1:
						return "(5 aciertos + 1)";
					case 2:
						return "(5 aciertos + 0)";
					case 3:
						return "(4 aciertos + 2)";
					case 4:
						return "(4 aciertos + 1)";
					case 5:
						return "(3 aciertos + 2)";
					case 6:
						return "(4 aciertos + 0)";
					case 7:
						return "(2 aciertos + 2)";
					case 8:
						return "(3 aciertos + 1)";
					case 9:
						return "(3 aciertos + 0)";
					case 10:
						return "(1 aciertos + 2)";
					case 11:
						return "(2 aciertos + 1)";
					case 12:
						return "(2 aciertos + 0)";
					default:
						return "-";
				}
			}
			else if (juego == TipoJuego.Quiniela)
			{
				// Positions 1 to 5 carry an ordinal prefix, e.g. position 3 gives "3ª (12
				// aciertos)".
				switch (posicion)
				{
					case 0:
						return "Pleno al 15";
					case 1:
						return "1ª (14 aciertos)";
					case 2:
						return "2ª (13 aciertos)";
					case 3:
						return "3ª (12 aciertos)";
					case 4:
						return "4ª (11 aciertos)";
					case 5:
						return "5ª (10 aciertos)";
					default:
						return "-";
				}
			}
			return "Sin implementar";
		}
	}
}
