/*
 * One response carrying two Juegos lists: the draw list and a special list.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

using System.Runtime.Serialization;



namespace RalsaRex.Models

{

    /// <summary>
    /// With DataContract present, Newtonsoft maps only members that carry an attribute, so a new
    /// property needs JsonProperty to be read.
    /// </summary>
    [DataContract]

    public class JuegosResponse

    {

        [JsonProperty("listadoSorteos")]

        public List<Juegos> ListadoSorteos { get; set; }



        [JsonProperty("listadoEspecial")]

        public List<Juegos> ListadoEspecial { get; set; }



    }

}
