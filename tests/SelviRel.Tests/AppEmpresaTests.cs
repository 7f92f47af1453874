/*
 * Tests the company lottery: a PIN entered under menu_empresa opens a company's décimos, which are
 * bought for digital or postal delivery, refused for a wrong PIN or a short balance, or requested
 * for a new company. Empresa starts the app, signs in and enters the PIN, and returns the
 * resulting screen. The purchase tests run only under FactConEnvio, whose constructor sets Skip
 * from the current date.
 */
using System;
using Xunit;

namespace SelviRel.Tests
{
    public class AppEmpresaTests : AppPrueba
    {
        // The company tenths are for this year's 22 December draw, and the app offers a delivery only when it arrives
        // before then (post takes up to 5 days): late in December the purchases cannot be made, so their tests skip.
        public sealed class FactConEnvioAttribute : FactAttribute
        {
            public FactConEnvioAttribute()
            {
                var hoy = DateTime.Now;
                // The gap is truncated to whole days: five and a half days before the draw reads 5
                // and skips, and six and a half reads 6 and runs. After the 22nd the gap is
                // negative, so the test also skips.
                if ((int)(new DateTime(hoy.Year, 12, 22) - hoy).TotalDays <= 5)
                    Skip = "no post delivery reaches the 22 December draw any more";
            }
        }

        string Empresa(string pin, string email = "ana@example.com", string password = "Ana12345")
        {
            Arrancar();
            Entrar(email, password);
            return Enviar("menu menu_empresa", "tap Mi empresa", "type #editTextPin " + pin, "tap Entrar", "screen");
        }

        [FactConEnvio]
        public void ACompanyPinBuysTenthsDeliveredDigitally()
        {
            var compra = Empresa("4321");
            Assert.Contains("#tvTitulo TextView \"Talleres Pérez\"", compra);
            // One tap on + brings the amount to 40.
            Assert.Contains("#importe TextView \"40\"", Enviar("tap +", "screen"));
            Assert.Contains("Total: 40.00 €", Enviar("tap Comprar", "screen"));
            var principal = Enviar("submit", "screen");
            Assert.StartsWith("MainActivity", principal);
            // The balance falls from 75,50 € to 35,50 €, the 40 € paid.
            Assert.Contains("\"35,50 €\"", principal);
            Assert.Contains("toast \"¡Compra realizada!", principal);
        }

        [FactConEnvio]
        public void ByPostTheAddressIsSavedBeforeThePaymentPage()
        {
            Empresa("4321");
            // The second delivery option, by post, gives 24,5 with postage of 4.50 €, and after
            // payment the balance falls to 51,00 € (75,50 − 24,50).
            Assert.Contains("#importe TextView \"24,5\"", Enviar("item #spinner_envio 1", "screen"));
            Assert.Contains("#tvZip EditText \"28013\"", Enviar("tap Comprar", "screen"));
            // The typed address is saved with the purchase, as My data shows afterwards.
            var pago = Enviar("type #tvDireccion Calle Luna 7", "tap #btnComprarDecimo", "screen");
            Assert.Contains("Gastos de envío: 4.50 €", pago);
            Assert.Contains("\"51,00 €\"", Enviar("submit", "screen"));
            Assert.Contains("#Direccion EditText \"Calle Luna 7\"", Enviar("menu menu_mis_datos", "screen"));
        }

        [Fact]
        public void AWrongPinSaysSoAndStays()
        {
            var pantalla = Empresa("1111");
            Assert.StartsWith("EmpresaActivity", pantalla);
            Assert.Contains("El pin introducido es erroneo", pantalla);
        }

        [Fact]
        public void NotEnoughBalanceOffersATopUp()
        {
            // This account's balance cannot cover the purchase under this PIN.
            Empresa("8765", "marta@example.com", "Marta12345");
            Assert.Contains("Saldo insuficiente", Enviar("tap Comprar", "screen"));
            Assert.StartsWith("Ingresar", Enviar("dialog Ingresar saldo", "screen"));
        }

        [Fact]
        public void ANewCompanyRequestNeedsBothFieldsThenHandsOverToTheSupportChat()
        {
            Arrancar();
            Entrar();
            var nueva = Enviar("menu menu_empresa", "page #viewpager_nueva_empresa 2", "screen");
            Assert.Contains("<empresas_diapo_3>", nueva);
            Assert.Contains("<empresas_pos_3>", nueva);
            // Continuing with both fields empty is refused, and filling both lets the request
            // through to a dialog that leaves the app.
            Assert.Contains("Debes introducir la cantidad y el número", Enviar("tap Continuar", "screen"));
            Enviar("type #cantidad_nueva_empresa 50", "type #numero_nueva_empresa 12345");
            Assert.Contains("¡Hemos recibido tu petición!", Enviar("tap Continuar", "screen"));
            Assert.Contains("leaving the app: android.intent.action.VIEW https://go.crisp.chat/", Enviar("dialog Aceptar"));
        }
    }
}
