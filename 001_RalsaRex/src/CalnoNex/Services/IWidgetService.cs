/*
 * Async contract returning Juegos in an ObservableCollection, which notifies bound views when
 * items are added or removed.
 */
using CalnoNex.Models;
using RalsaRex.Models;



using System.Threading.Tasks;



namespace CalnoNex.Services

{
    public interface IWidgetService

    {

        Task<System.Collections.ObjectModel.ObservableCollection<RalsaRex.Models.Juegos>> DameJuegosWidget();



    }

}
