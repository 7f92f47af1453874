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
               
                    var client = new HttpClient();
                return client;
            }
        }
        public async Task<ObservableCollection<Juegos>> DameJuegosWidget()
        {
           try
            {
                var URL = Constants.WIDGET_API_URL + "sorteos/botes";
                var responseMessage = await API.GetAsync(URL);
                responseMessage.EnsureSuccessStatusCode();

                var disponible = JsonConvert.DeserializeObject<ObservableCollection<Juegos>>(await responseMessage.Content.ReadAsStringAsync());
              
                return disponible;
                
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
