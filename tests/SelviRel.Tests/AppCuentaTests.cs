/*
 * Runs the account screens end to end: each test starts the app, signs in with a chosen account
 * and checks the message or screen each action produces. Some steps reach outside the app: Consola
 * captures the mail and SMS text the steps produce, an HttpClient opens the mailed link directly,
 * and Arrancar is called again to check what survives a restart. The accounts differ in state,
 * such as balance, validated e-mail or phone and birth date, and each test depends on the account
 * it signs in with. One test changes the static Constants.VersionApp and restores it before it
 * ends.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using RalsaRex;
using RalsaRex.Enums;
using Xunit;

namespace SelviRel.Tests
{
    // The account screens: my data and its saves, the birth date, e-mail and phone validation, promo codes, the
    // terms, about and search pages, the balance tour, deleting the account and the Lite prompts.
    public class AppCuentaTests : AppPrueba
    {
        [Fact]
        public void EachSaveOfMyDataShowsTheMessageItsAnswerMapsTo()
        {
            Arrancar();
            Entrar();
            // Each save is answered by its own dialog, so "dialog Aceptar" closes it before the
            // next field is typed.
            Enviar("menu menu_mis_datos", "type #Nombre Anabel");
            Assert.Contains("Los datos se han actualizado correctamente", Enviar("tap Guardar datos personales", "screen"));
            Enviar("dialog Aceptar", "type #Direccion Calle Luna 3");
            Assert.Contains("Los datos se han actualizado correctamente", Enviar("tap Guardar datos de envío", "screen"));
            Enviar("dialog Aceptar", "type #Numero_Cuenta ES00123");
            // ES00123 is far shorter than a Spanish IBAN, so that save is refused.
            Assert.Contains("El IBAN no es correcto", Enviar("tap Guardar cuenta bancaria", "screen"));
            Enviar("dialog Aceptar", "type #Email luis@example.com");
            // Saving an address that another account already uses as its e-mail is refused.
            Assert.Contains("El email ya está en nuestro sistema", Enviar("tap Guardar datos de acceso", "screen"));
            Enviar("dialog Aceptar", "back", "menu menu_mis_datos");
            // Reopening My data reloads it: the name and address from the two accepted saves are
            // still there despite the two refused ones.
            var pantalla = Pantalla();
            Assert.Contains("#Nombre EditText \"Anabel\"", pantalla);
            Assert.Contains("#Direccion EditText \"Calle Luna 3\"", pantalla);
        }

        [Fact]
        public void ANewPasswordSavedFromMyDataSignsInOnTheNextStart()
        {
            Arrancar();
            Entrar();
            Enviar("menu menu_mis_datos", "type #Password Nueva12345", "tap Guardar datos de acceso", "dialog Aceptar");
            // A restart still lands on the main screen, so the stored sign-in keeps working after
            // the change; signing out and back in then checks the new password itself.
            Arrancar();
            Assert.StartsWith("MainActivity", Pantalla());
            Assert.StartsWith("Home", Enviar("menu menu_seguridad", "tap Cerrar sesión", "screen"));
            Assert.StartsWith("MainActivity", Entrar(password: "Nueva12345"));
        }

        [Fact]
        public void BuyingWithoutABirthDateAsksForItAndThePickerSavesIt()
        {
            Arrancar();
            Entrar("sara@example.com", "Sara12345");
            // #btnJugar[i] is the quick-play button of the i-th card, indexed with Posicion; for
            // this account it first asks for the missing birth date.
            var aviso = Enviar("tap #btnJugar[" + Posicion("LA PRIMITIVA") + "]", "screen");
            Assert.Contains("\"Para jugar debes introducir tu fecha de nacimiento.\"", aviso);
            Assert.Contains("toast \"Fecha actualizada\"", Enviar("dialog Introducir fecha", "dialog Aceptar", "screen"));
            // Accepting the picker without changes saves the date eighteen years before today, the
            // lowest allowed age, and the expected text uses the dd/MM/yyyy format that the field
            // shows.
            var fecha = DateTime.Today.AddYears(-18).ToString("dd/MM/yyyy");
            Assert.Contains("#FechaNacimiento EditText \"" + fecha + "\"", Enviar("menu menu_mis_datos", "screen"));
            Enviar("back");
            // With the date saved, the same quick play goes on to the payment page TPV_Virtual.
            Assert.StartsWith("TPV_Virtual", Enviar("tap #btnJugar[" + Posicion("LA PRIMITIVA") + "]", "screen"));
        }

        [Fact]
        public void TheBirthDatePickerOfMyDataSavesAnAdultAndRefusesAMinor()
        {
            Arrancar();
            Entrar("pablo@example.com", "Pablo12345");
            Enviar("menu menu_mis_datos", "tap #FechaNacimiento", "dialog Aceptar");
            Assert.Contains("Los datos se han actualizado correctamente", Enviar("tap Guardar datos personales", "screen"));
            // A date seventeen years back is one year short of 18, so the save is refused.
            Enviar("dialog Aceptar", "type #FechaNacimiento " + DateTime.Today.AddYears(-17).ToString("dd/MM/yyyy"));
            Assert.Contains("Necesitas más de 18 años para poder jugar", Enviar("tap Guardar datos personales", "screen"));
        }

        [Fact]
        public void VerifyingTheEmailSendsTheLinkThatValidatesIt()
        {
            Arrancar();
            Entrar("marta@example.com", "Marta12345");
            Enviar("menu menu_mis_datos");
            string pantalla = null;
            // The screen text is kept in pantalla from inside the lambda, while Consola's return
            // value holds the mail with the link.
            var correo = Consola(() => pantalla = Enviar("tap Verificar email", "screen"));
            Assert.Contains("Te hemos enviado un email para que confirmes tu cuenta", pantalla);
            Assert.DoesNotContain("Email verificado", pantalla);
            using (var http = new HttpClient())
                http.GetStringAsync(Regex.Match(correo, @"http://\S+/v1/validacion/\w+").Value).GetAwaiter().GetResult();
            // Refreshing My data makes the tick appear, and the button then reports the address as
            // already validated.
            Assert.Contains("#tickmark TextView \"Email verificado\"", Enviar("dialog Aceptar", "refresh #swipeMisDatos", "screen"));
            Assert.Contains("Email ya validado", Enviar("tap Verificar email", "screen"));
        }

        [Fact]
        public void ThePinOfTheSmsFillsTheFieldAndValidatesThePhone()
        {
            Arrancar();
            Entrar("luis@example.com", "Luis12345");
            Enviar("menu menu_mis_datos", "tap Validar teléfono");
            // The console output of sending the SMS holds its text, and group 1 captures the
            // digits of the PIN.
            var sms = Regex.Match(Consola(() => Enviar("tap Enviar SMS")), @"Tu código de verificación es (\d+)");
            Assert.Contains("Ha ocurrido un error en la validación del teléfono.",
                Enviar("type #validation_field 99999", "tap Validar", "screen"));
            // Delivering the whole SMS text fills the field with the digits alone, as the next
            // assertion checks.
            Enviar("dialog Continuar", "sms " + sms.Value);
            Assert.Contains("#validation_field EditText \"" + sms.Groups[1].Value + "\"", Pantalla());
            Assert.Contains("Hemos validado tu móvil correctamente", Enviar("tap Validar", "screen"));
            Assert.Contains("#phone_tickmark", Enviar("dialog Continuar", "refresh #swipeMisDatos", "screen"));
            Assert.Contains("Tu móvil ya está validado", Enviar("tap Validar teléfono", "screen"));
        }

        [Fact]
        public void APromoCodeIsCreditedOnceAndAnExpiredOneShowsTheServersReason()
        {
            Arrancar();
            Entrar();
            Enviar("menu menu_promociones", "type #editTextPromocion VERANO2020");
            Assert.Contains("toast \"Código caducado\"", Enviar("tap Canjear código", "screen"));
            Enviar("type #editTextPromocion BIENVENIDA5");
            Assert.Contains("toast \"¡Código válido!\"", Enviar("tap Canjear código", "screen"));
            // The refreshed balance is 80,50 €, 5 € above the 75,50 € this account starts with in
            // the purchase tests; one view writes it as "80,5€" and another as "80,50 €".
            var saldo = Enviar("tap Saldo", "refresh #swipeRefreshLayoutBalance", "screen");
            Assert.Contains("\"80,5€\"", saldo);
            Assert.Contains("#textMoneyPocket TextView \"80,50 €\"", saldo);
            Enviar("menu menu_promociones", "type #editTextPromocion BIENVENIDA5");
            // Redeeming the same code a second time is refused.
            Assert.Contains("toast \"Ya has usado este código\"", Enviar("tap Canjear código", "screen"));
        }

        [Fact]
        public void PromoCodesWaitForAValidatedEmailAndPhone()
        {
            Arrancar();
            Entrar("marta@example.com", "Marta12345");
            // This account has not validated its e-mail, so the code waits for that, and the
            // dialog's button sends the validation mail.
            Enviar("menu menu_promociones", "type #editTextPromocion BIENVENIDA5");
            Assert.Contains("es necesario que valides tu email", Enviar("tap Canjear código", "screen"));
            Assert.Contains("Te hemos enviado un email", Enviar("dialog Validar email", "screen"));
            Enviar("dialog Aceptar", "back", "menu menu_seguridad", "tap Cerrar sesión");
            Entrar("luis@example.com", "Luis12345");
            Enviar("menu menu_promociones", "type #editTextPromocion BIENVENIDA5");
            // This account is refused for an unvalidated phone instead.
            Assert.Contains("Tienes que validar tu teléfono", Enviar("tap Canjear código", "screen"));
        }

        [Fact]
        public void TheThirdStartAsksForARatingWhenPromotionsOpen()
        {
            Arrancar();
            Entrar();
            Assert.DoesNotContain("Valora", Enviar("menu menu_promociones", "screen"));
            Arrancar();
            Arrancar();
            // After three calls to Arrancar, promotions asks for a rating, which the first start
            // did not; "No volver a preguntar" keeps it from coming back on the next visit.
            Assert.Contains("dialog \"Valora Miloto\"", Enviar("menu menu_promociones", "screen"));
            Assert.DoesNotContain("Valora", Enviar("dialog No volver a preguntar", "back", "menu menu_promociones", "screen"));
        }

        [Fact]
        public void TermsAboutUsSearchAndInviteOpenTheirScreens()
        {
            Arrancar();
            Entrar();
            var terminos = Enviar("menu menu_mis_datos", "tap Términos y condiciones", "screen");
            Assert.Contains("Solo pueden jugar los mayores de 18 años", terminos);
            Assert.StartsWith("CodigoEmbajadorActivity", Enviar("back", "tap Invitar amigos", "screen"));
            var nosotros = Enviar("back", "back", "menu menu_quienes_somos", "screen");
            Assert.StartsWith("QuienesSomos", nosotros);
            Assert.Contains("Somos una administración de loterías online", nosotros);
            Assert.StartsWith("SearchResultActivity", Enviar("back", "menu menu_buscar", "screen"));
        }

        [Fact]
        public void TheBalanceTourGoesThroughItsThreePagesAndCloses()
        {
            Arrancar();
            Entrar();
            // Info on the balance tab opens the first page, and two continue taps reach the third.
            Assert.Contains("¿Cómo sé cuál es mi saldo?", Enviar("tap Saldo", "tap Info", "screen"));
            Assert.Contains("¿Cómo cobrar mis premios?", Enviar("tap #btn_continue_tour", "tap #btn_continue_tour", "screen"));
            Assert.StartsWith("MainActivity", Enviar("tap ¡Todo entendido!", "screen"));
        }

        [Fact]
        public void DeletingAnAccountWithBalanceIsRefusedAndWithoutItGoesHome()
        {
            Arrancar();
            Entrar();
            Enviar("menu menu_mis_datos", "tap Borrar cuenta");
            // This account has a balance, so deletion is refused.
            Assert.Contains("No puedes eliminar tu cuenta mientras tengas saldo", Enviar("dialog Sí", "screen"));
            Enviar("dialog Aceptar", "back", "menu menu_seguridad", "tap Cerrar sesión");
            Entrar("pablo@example.com", "Pablo12345");
            // This account's plays elsewhere end on Saldo insuficiente; here deletion goes through
            // and leaves it on Home.
            Assert.StartsWith("Home", Enviar("menu menu_mis_datos", "tap Borrar cuenta", "dialog Sí", "screen"));
            // A restart stays on Home because no sign-in is stored, and the deleted credentials
            // are refused, which leaves Login showing.
            Arrancar();
            Assert.StartsWith("Home", Pantalla());
            Assert.StartsWith("Login", Entrar("pablo@example.com", "Pablo12345"));
        }

        [Fact]
        public void TheLiteEditionOffersTheFullVersionInsteadOfTheCompanyLottery()
        {
            try
            {
                // VersionApp is static and shared by all tests, so the finally block sets it to
                // Pro again even when an assertion fails.
                Constants.VersionApp = TipoVersion.Lite;
                Arrancar();
                Entrar();
                var pantalla = Enviar("menu menu_empresa", "page #container 1", "type #editTextPin 4321", "tap Entrar", "screen");
                Assert.Contains("Descarga la versión completa", pantalla);
                // The download button dismisses the full-version prompt.
                Assert.DoesNotContain("Descarga la versión completa", Enviar("tap #downloadDataBtn", "screen"));
            }
            finally
            {
                Constants.VersionApp = TipoVersion.Pro;
            }
        }
    }
}
