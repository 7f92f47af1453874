/*
 * Downloads the list of games with their jackpots from the widget API and deserializes it directly
 * into an observable collection.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using RalsaRex;
using Newtonsoft.Json;
using RalsaRex.Models;
using System.Collections.ObjectModel;


namespace CalnoNex.Services
{
    public class WidgetService : IWidgetService
    {


        public HttpClient API
        {
            get {
               
                // Every read of API returns a new HttpClient.
                return new HttpClient();
            }
        }
        public async Task<ObservableCollection<Juegos>> DameJuegosWidget()
        {
           try
            {
                var URL = Constants.WIDGET_API_URL + "sorteos/botes";
                var responseMessage = await API.GetAsync(URL);
                responseMessage.EnsureSuccessStatusCode();

                return JsonConvert.DeserializeObject<ObservableCollection<Juegos>>(await responseMessage.Content.ReadAsStringAsync());
                
            }
            catch (Exception)
            {
                // Network, status and parse failures all return null, so callers must handle a
                // null collection.
                return null;
            }
        }
    }
}
