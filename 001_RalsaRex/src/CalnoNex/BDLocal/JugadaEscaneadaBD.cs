/*
 * SQLite-net row that pairs an auto-increment key with one text column. The empty constructor sets
 * that text to an empty string.
 */
using SQLite;

namespace CalnoNex.BDLocal
{
    public class JugadaEscaneadaBD
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string jugada { get; set; }

        public JugadaEscaneadaBD()
        {
            this.jugada = "";
        }

        public JugadaEscaneadaBD(string jugada)
        {
            this.jugada = jugada;
        }
    }
}
