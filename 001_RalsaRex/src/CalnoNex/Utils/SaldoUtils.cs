/*
 * Steps euro amounts shown as text, such as "15€", up or down for the withdraw and deposit
 * screens. Each method strips the euro sign, parses an integer and returns the new value with the
 * sign appended. Text that does not parse is returned unchanged. Withdrawal steps are capped by
 * the current client's prize balance.
 */
using RalsaRex;
using System;

namespace CalnoNex.Utils
{
    public class SaldoUtils
    {
        public static string SumarCobrar(string cantidadText)
        {
            string cantidadString = cantidadText.Replace("€", "");
            int cantidad = 0;
            try
            {
                cantidad = Int32.Parse(cantidadString); //Lo pasas a int
            }
            catch
            {
                return cantidadText;
            }


            //Si cabe otro bloque completo en el saldo
            if ((cantidad + 5) <= Constants.cliente.saldoAvanzado.saldo_premios)
            {
                cantidad += 5;
            }
            //Si no, se sube hasta el saldo disponible
            else if (Constants.cliente.saldoAvanzado.saldo_premios > cantidad)
            {
                // Take a prize balance of 12.5 with 10 shown. Adding 5 would give 15, which
                // exceeds the balance, so this loop climbs one euro at a time to 12. That is the
                // largest whole amount not above the balance.
                for (; Constants.cliente.saldoAvanzado.saldo_premios >= cantidad + 1;)
                {
                    cantidad++;
                }
            }
                     
            return cantidad + "€";
        }

        public static string RestarCobrar(string cantidadText)
        {
            string cantidadString = cantidadText.Replace("€", "");
            int cantidad = 0;
            try
            {
                cantidad = Int32.Parse(cantidadString); //Lo pasas a int
            }
            catch
            {
                return cantidadText;
            }

            //Si no es múltiplo se baja de uno en uno
            if (cantidad % 5 != 0 && (cantidad - 5) >= 5)
            {
                // The floor is 5. 12 goes to 11 and 10 goes to 5. 7 and 9 jump straight to 5,
                // because any further step would fall below 5.
                cantidad--;
            }
            //Si es múltiplo se baja un bloque completo
            else if((cantidad - 5) >= 5)
            {
                cantidad = cantidad - 5;
            }
            else
            {
                cantidad = 5;
            }

            return cantidad + "€";
        }

        public static string SumarIngresar(string cantidadText)
        {
            string cantidadString = cantidadText.Replace("€", "");
            int cantidad = 0;
            try
            {
                cantidad = Int32.Parse(cantidadString); //Lo pasas a int
            }
            catch
            {
                return cantidadText;
            }
            finally
            {
                // This finally block also runs when parsing fails. The returned text was already
                // taken from the input, though, so the extra 5 only affects successful parses.
                cantidad = cantidad + 5;
            }

            return cantidad + "€";
        }

        public static string RestarIngresar(string cantidadText)
        {
            string cantidadString = cantidadText.Replace("€", "");
            int cantidad = 0;
            try
            {
                cantidad = Int32.Parse(cantidadString); //Lo pasas a int
            }
            catch
            {
                return cantidadText;
            }
            finally
            {
                // Exactly 5 is kept as it is. Any other parsed value drops by 5, so 20 becomes 15.
                if (cantidad != 5)
                {
                    cantidad = cantidad - 5;
                }
            }

            return cantidad + "€";
        }
    }
}
