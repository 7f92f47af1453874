/*
 * Decides when rating is offered from three values: a connection counter, the earliest allowed
 * next time, and an enabled flag. NewUserInfo resets them for a first run, AddConnection counts
 * one more connection, SetNextDatetime pushes the time one day ahead, and DisableRate switches
 * rating off. CanRate requires all three conditions at once.
 */
using System;





using Newtonsoft.Json;



namespace RalsaRex.Models

{
    public class UserInfo

    {

        [JsonProperty(PropertyName = "NumberConnections")]

        public int NumberConnections { get; set; }



        [JsonProperty(PropertyName = "NextRate")]

        public DateTime NextRate { get; set; }



        [JsonProperty(PropertyName = "RateActivated")]

        public bool RateActivated { get; set; }





        /// <summary>
        /// As the only constructor, this is also the one Newtonsoft uses, matching parameters to
        /// the JSON keys by name.
        /// </summary>
        public UserInfo(int numberConnections, DateTime nextRate, bool rateActivated)

        {

            NumberConnections = numberConnections;

            NextRate = nextRate;

            RateActivated = rateActivated;

        }



        public void AddConnection()

        {

            NumberConnections += 1;

        }



        public void SetNextDatetime()

        {

            // Uses local time, as CanRate does, so the two comparisons stay consistent.
            NextRate = DateTime.Now.AddDays(1);

        }



        public void DisableRate()

        {

            RateActivated = false;

        }



        public void NewUserInfo()

        {

            NumberConnections = 1;

            // Setting this to now leaves only the connection count to gate the first check.
            NextRate = DateTime.Now;

            RateActivated = true;

        }



        public bool CanRate()

        {

            // For example, after NewUserInfo and two AddConnection calls the count is 3 and
            // NextRate has passed, so this returns true; after SetNextDatetime it returns false
            // for the next day.
            if(RateActivated == true && NumberConnections >= 3 && DateTime.Now >= NextRate)

            {

                return true;

            }

            return false;

        }

    }

}
