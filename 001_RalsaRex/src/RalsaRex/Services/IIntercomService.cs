/*
 * Async contract to send a message, create a lead that returns a string, and apply a tag,
 * reporting success.
 */
using RalsaRex.Models;


using System.Threading.Tasks;



namespace RalsaRex.Services

{
    public interface IIntercomService

    {

        Task NuevoMensaje(string body);

        Task<string> NuevoLead(ContactoMovil contacto);

        Task<bool> AsignarTag(Tags tag);

    }

}
