/*
 * SQLite-net row with an auto-increment key that holds a URL and a price. The parameterless
 * constructor sets them to an empty string and zero.
 */
using SQLite;
using RalsaRex.Models;

namespace CalnoNex.BDLocal
{
    public class CestaBD
    {
        [PrimaryKey, AutoIncrement]
		public int id { get; set; }
		public string url { get; set; }
		public double precio { get; set; }
        public CestaBD()
        {
            this.url = "";
            this.precio = 0.0;
        }

        public CestaBD(string url, double precio)
        {
            this.url = url;
            this.precio = precio;
        }
    }
}
