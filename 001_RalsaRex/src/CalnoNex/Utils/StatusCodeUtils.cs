/*
 * Turns a status code string from a profile update into a three-element alert. The array order is
 * title, message and button label, so callers can index it directly.
 */
using RalsaRex;

namespace CalnoNex.Utils
{
    public class StatusCodeUtils
    {
        public static string[] MisDatosStatusCode(string code)
        {
                switch (code)
                {
                    case "200":
                        return new string[] { "Éxito", "Los datos se han actualizado correctamente", "Aceptar" };
                    case "204":
                    // Both numeric codes and the names "NoContent" and "OK", which match
                    // HttpStatusCode member names, count as success.
                    case "NoContent":
                        return new string[] { "Éxito", "Los datos se han actualizado correctamente", "Aceptar" };
                    case "OK":
                        return new string[] { "Éxito", "Los datos se han actualizado correctamente", "Aceptar" };
                    case "489":
                        return new string[] { "Error", "El IBAN no es correcto", "Aceptar" };
                    case "490":
                        return new string[] { "Error", "El DNI ya está en nuestro sistema", "Aceptar" };
                    case "491":
                        return new string[] { "Error", "Necesitas más de 18 años para poder jugar", "Aceptar" };
                    case "492":
                        return new string[] { "Error", "El formato de la fecha de nacimiento es incorrecto", "Aceptar" };
                    case "493":
                        return new string[] { "Error", "El email ya está en nuestro sistema", "Aceptar" };
                    // 496 shows the same message as 493.
                    case "496":
                        return new string[] { "Error", "El email ya está en nuestro sistema", "Aceptar" };
                    case "497":
                        return new string[] { "Error", "El email es incorrecto", "Aceptar" };
                    default:
                        // Every other value, including null, falls to this generic warning,
                        // because a switch on a null string takes the default branch.
                        return new string[] { "Aviso", "Error desconocido", "Aceptar" };
                }
        }
    }
}
