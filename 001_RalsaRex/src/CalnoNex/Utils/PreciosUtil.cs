/*
 * Computes ticket prices for five lottery and pool games from how many numbers or stars are
 * marked. A multiple bet costs the number of combinations, n choose k, times the game's unit price
 * from Constants. FactorialDivision supplies n!/(n-k)! and Factorial supplies k!. Selections below
 * a game's minimum cost 0.
 */
using RalsaRex;
using RalsaRex.Enums;
using System;

namespace CalnoNex.Utils
{
    public class PreciosUtil
    {
        public static double ObtenerPrecioBonoloto(int casillas, Boolean multiple = false)
        {
            double precioUnidad = Constants.PrecioBonoloto;
            int numerosJugados = 6;

            //Multiple especial
            if (casillas == 5 && multiple)
            {
                // A multiple bet with only 5 numbers gets a fixed price of 22 instead of a
                // combination count.
                return 22;
            }

            //Minimo
            if (casillas < 6)
            {
                return 0;
            }

            // For 8 numbers, FactorialDivision(8, 2) = 8·7·6·5·4·3 = 20160, and dividing by 6! =
            // 720 gives 28 bets, which is then multiplied by the unit price. The integer division
            // is exact because any product of six consecutive integers is divisible by 720.
            return ((FactorialDivision(casillas, casillas - numerosJugados) / Factorial(numerosJugados))) * precioUnidad;
        }

        public static double ObtenerPrecioPrimitiva(int casillas, Boolean multiple = false)
        {
            double precioUnidad = Constants.PrecioPrimitiva;
            int numerosJugados = 6;

            double precio = 0;

            //Multiple especial
            if (casillas == 5 && multiple)
            {
                // Same fixed 5-number multiple rule as Bonoloto, with a price of 44.
                precio = 44;
            }
            else if (casillas < 6)
            {
                precio = 0;
            }
            else
            {
                precio = ((FactorialDivision(casillas, casillas - numerosJugados) / Factorial(numerosJugados))) * precioUnidad;
            }


            return precio;
        }

        //-1 si no se paga clave
        public static double ObtenerPrecioElGordo(int casillas, int clave)
        {
            double precioUnidad = Constants.PrecioElGordo;
            int numerosJugados = 5;

            int resu = 0;

            if (casillas < 5)
            {
                return 0;
            }

            resu = ((FactorialDivision(casillas, casillas - numerosJugados) / Factorial(numerosJugados)));

            // A clave of -1 makes the whole price 0, even though the combination count has already
            // been computed.
            if (clave == -1)
            {
                return 0;
            }
            else
            {
                return resu * precioUnidad;
            }
        }

        public static double ObtenerPrecioEuromillones(int casillas, int estrellas)
        {
            double precioUnidad = Constants.PrecioEuromillones;
            int numerosJugados = 5;
            int estrellasJugadas = 2;

            if (casillas < 5 || estrellas < 2)
            {
                return 0;
            }

            int resu = ((FactorialDivision(casillas, casillas - numerosJugados) / Factorial(numerosJugados)));
            int resu2 = ((FactorialDivision(estrellas, estrellas - estrellasJugadas) / Factorial(estrellasJugadas)));

            // Numbers and stars multiply: 6 numbers and 3 stars give C(6,5) = 6 times C(3,2) = 3,
            // so 18 bets.
            return resu * resu2 * precioUnidad;
        }

        public static double ObtenerPrecioQuiniela(int casillas)
        {
            double precioUnidad = Constants.PrecioQuiniela;

            // Only a complete 14-box selection gets a price, one unit. Every other count gives 0.
            if (casillas == 14)
            {
                return precioUnidad;
            }
            else
            {
                return 0;
            }

        }

        //4!/2! = 4 * 3 -> (topFactorial/divisorFactorial) * divisorFactorial-1 * divisorFactorial-2 ..... divisorFactorial + 1
        private static int FactorialDivision(int topFactorial, int divisorFactorial)
        {
            int result = 1;
            // Multiplies the integers from topFactorial down to divisorFactorial + 1. If
            // topFactorial is not above divisorFactorial, the loop never runs and the result is 1.
            for (int i = topFactorial; i > divisorFactorial; i--)
            {
                result *= i;
            }

            return result;
        }

        //4! = 4*3*2*1
        private static int Factorial(int i)
        {
            // Zero and negative inputs return 1, so 0! = 1.
            if (i <= 1)
                return 1;
            return i * Factorial(i - 1);
        }

        public static double GetPriceByGame(TipoJuego tipoJuego)
        {
            switch (tipoJuego)
            {
                case TipoJuego.Bonoloto:
                    return Constants.PrecioBonoloto;
                case TipoJuego.Euromillones:
                    return Constants.PrecioEuromillones;
                case TipoJuego.Primitiva:
                    return Constants.PrecioPrimitiva;
                case TipoJuego.Gordo:
                    return Constants.PrecioElGordo;
                case TipoJuego.Quiniela:
                    return Constants.PrecioQuiniela;
                default:
                    return 0.0;
            }
        }
    }
}
