using RalsaRex;
using RalsaRex.Models;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CalnoNex.Utils
{
    public class UsuarioUtils
    {
        public static bool ValidateBankAccount(string bankAccount)
        {
            try
            {
                // A null input throws here and is caught, so the method returns false.
                bankAccount = bankAccount.ToUpper(); //Convertimos el IBAN a mayúsculas

                if (string.IsNullOrEmpty(bankAccount))
                {
                    return false;
                }

                // La cadena debe empezar por un número o una letra
                if (!Regex.IsMatch(bankAccount, "^[A-Z0-9]"))
                {
                    return false;
                }
                else
                {
                    // Eliminamos los espacios en blanco
                    bankAccount = bankAccount.Replace(" ", string.Empty);

                    //Movemos los 4 primeros caracteres por la derecha
                    string bankAccount2 = bankAccount.Substring(4, bankAccount.Length - 4) + bankAccount.Substring(0, 4);

                    //Sustituimos cada caracter por su value en ASCII, teniendo en cuente que A = 10, B = 11, ..., Z = 35
                    int asciiShift = 55;
                    // Each letter becomes two digits: 'A' (65) minus 55 gives 10. Input shorter
                    // than 4 characters has already thrown in Substring and returns false.
                    StringBuilder sb = new StringBuilder();
                    foreach (char c in bankAccount2)
                    {
                        int v;
                        if (char.IsLetter(c))
                        {
                            v = c - asciiShift;
                        }
                        else
                        {
                            // Any character that is neither a letter nor a digit makes int.Parse
                            // throw, so the method returns false.
                            v = int.Parse(c.ToString());
                        }
                        sb.Append(v);
                    }

                    //El IBAN, para ser válido, debe dar como resto 1 al dividirse por 97 
                    // (para no trabajar con números tan grandes, se procede cifra a cifra)
                    string checksumString = sb.ToString();
                    // Taking the remainder mod 97 at each step keeps checksum below 970, so the
                    // int never overflows.
                    int checksum = int.Parse(checksumString.Substring(0, 1));
                    for (int i = 1; i < checksumString.Length; i++)
                    {
                        int v = int.Parse(checksumString.Substring(i, 1));
                        checksum *= 10;
                        checksum += v;
                        checksum %= 97;
                    }

                    return checksum == 1;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        //Devuelve si el cliente tiene identificación
        public static bool TieneDNI()
        {
            if (Constants.cliente == null)
            {
                return false;
            }

            if (Constants.cliente.identificacion == "" || Constants.cliente.identificacion == null)
            {
                return false;
            }

            return true;
        }

        //Saldo de premios suficiente para cobrar
        public static bool PuedeCobrar()
        {
            // The 5 minimum matches SaldoStrings.MIN_IMPORTE.
            if (Constants.cliente == null)
            {
                return false;
            }

            if (Constants.cliente.saldoAvanzado.saldo_premios < 5)
            {
                return false;
            }

            return true;
        }


    }
}
