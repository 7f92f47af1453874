/*
 * Carries one bet's numbers and stars as string lists, so their text is kept exactly as sent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalnoNex.Models.ScannerModels
{
    public class ApuestaNumeros
    {
        [JsonProperty("numeros")]
        public List<string> numeros { get; set; }

        [JsonProperty("estrellas")]
        public List<string> estrellas { get; set; }
    }
}
