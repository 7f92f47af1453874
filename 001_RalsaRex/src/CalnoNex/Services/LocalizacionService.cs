/*
 * Looks up the country of an IP address through an authenticated JSON web service and answers
 * whether it is Spain or the United States. PaisIP reads BaseClient, which builds a new HttpClient
 * with HTTP Basic credentials taken from Constants. It then reduces the response's
 * country.iso_code to a yes or no answer.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using RalsaRex;
using RalsaRex.Models;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace CalnoNex.Services
{
    public class LocalizacionService : ILocalizacionService
    {
        HttpClient _baseClient;
        public HttpClient BaseClient
        {
            get
            {
                string userAndPassword = Constants.UsernameMaxmind + ":" + Constants.PasswordMaxmind;
                string encodedUserPassword = Convert.ToBase64String(Encoding.UTF8.GetBytes(userAndPassword));

                // Every read of this property creates a new client with its own native handler, so
                // nothing is shared between calls.
                var baseClient = new HttpClient(new ModernHttpClient.NativeMessageHandler());

                baseClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", encodedUserPassword);
                baseClient.DefaultRequestHeaders.Add("Accept", "application/json");

                return baseClient;
            }

        }

        public async Task<bool> PaisIP(string ip)
        {
            try
            {
                var responseMessage = await BaseClient.GetAsync("https://geoip.maxmind.com/geoip/v2.1/country/" + ip);
                responseMessage.EnsureSuccessStatusCode();
                var dis = JsonConvert.DeserializeObject<MAXMIND_IP>(await responseMessage.Content.ReadAsStringAsync());
                var mult = new MAXMIND_IP() { country = dis.country };
                // The match is exact and case-sensitive: "ES" or "US" gives true, and "FR" gives
                // false.
                if (mult.country.iso_code == "ES" || mult.country.iso_code == "US")
                {
                    return true;
                }
                else
                    return false;
               
               
            }
            catch (Exception)
            {
                // Any failure answers true rather than false, including a non-success status, bad
                // JSON or a missing country object.
                return true;
            }
        }
    }
    public class MAXMIND_IP
    {
        public PAIS_IP country { get; set; }

        public MAXMIND_IP()
        {
            country = new PAIS_IP();
        }
    }

    public class PAIS_IP
    {
        public string iso_code { get; set; }
    }


}
