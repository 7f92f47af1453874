using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using RalsaRex.Utils;
using CalnoNex.Models;

namespace CalnoNex.BDLocal
{
    public class DAO
    {
        // Ruta de la Base de Datos
        public String path;
        private SQLiteConnection _bd;

        /// <summary>
        /// Constructor DAO. Crea las tablas y la BBDD si no existen
        /// </summary>
        /// <param name="path">Ruta de la BBDD</param>
        public DAO(String path)
        {
            this.path = path;

            //Abrir conexion
            _bd = new SQLiteConnection(path, true);

            //Crear Tablas
            _bd.CreateTable<CestaBD>();
            // CreateTable leaves existing tables and their rows in place, so opening an existing
            // database keeps its data.
            _bd.CreateTable<JugadaEscaneadaBD>();
        }

        /// <summary>
        /// Agrega una cesta a la Base de Datos
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public Boolean AgregarCesta(CestaBD c)
        {
            // Deleting first keeps the table to a single basket, so ObtenerCesta returns zero or
            // one row.
            try
            {
                _bd.Execute("DELETE FROM CestaBD");
                _bd.Insert(c);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Devuelve un listado con la cesta en la Base de Datos
        /// </summary>
        /// <returns>Lista con la Cesta</returns>
        public List<CestaBD> ObtenerCesta()
        {
            List<CestaBD> lista = new List<CestaBD>();
            var Query = _bd.Table<CestaBD>();

            for (int i = 0; i < Query.Count(); i++)
            {
                lista.Add(Query.ElementAt(i));
            }

            return lista;
        }

        public Boolean BorrarCesta()
        {
            try
            {
                _bd.Execute("DELETE FROM CestaBD");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Only plays whose barcode is not already stored are inserted. The result is that of the
        /// last insert made, or false when every play was already stored.
        /// </summary>
        public bool AgregarJugada(List<IJugada> listJugadas)
        {
            bool todoOK = false;
            foreach(JugadaEscaneada item in listJugadas)
            {
                if(!ExisteJugada(item))
                    todoOK = AgregarJugada(item);
            }
            return todoOK;
        }

        /// <summary>
        /// Compares by barcode against every stored play, deserializing the whole table on each
        /// call.
        /// </summary>
        public bool ExisteJugada(JugadaEscaneada j)
        {
            bool res = false;
            foreach(var item in ObtenerJugadas())
            {
                var jugadaGuardada = (JugadaEscaneada)item;
                if (jugadaGuardada.barcode == j.barcode)
                    res = true;
            }
            return res;
        }

        /// <summary>
        /// This overload inserts without a duplicate check; the list overload does that check.
        /// </summary>
        public Boolean AgregarJugada(JugadaEscaneada j)
        {
            //Guardo la jugada serializada para evitar problemas con las tablas de Models
            string jugadaSerializada = JSON.SerializeJSON(j);
            JugadaEscaneadaBD jugada = new JugadaEscaneadaBD();
            jugada.jugada = jugadaSerializada;
            try
            {
                _bd.Insert(jugada);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        public List<IJugada> ObtenerJugadas()
        {
            //Obtengo la lista serializada de la BDD
            List<IJugada> lista = new List<IJugada>();
            var Query = _bd.Table<JugadaEscaneadaBD>();

            //Meto en la lista y deserializo
            for (int i = 0; i < Query.Count(); i++)
            {
                lista.Add(JSON.DeserializeJugadaEscaneadaJSON(Query.ElementAt(i).jugada));
            }

            //Devuelvo la lista deserializada
            return lista;
        }

        public Boolean BorrarJugadas()
        {
            try
            {
                _bd.Execute("DELETE FROM JugadaEscaneadaBD");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public Boolean BorrarJugada (JugadaEscaneada jugada)
        {
            try
            {
                // Rows are matched on the top-level barcode key inside the stored JSON through
                // SQLite's json_extract, so that key name must match what JSON.SerializeJSON
                // writes.
                _bd.Execute("DELETE FROM JugadaEscaneadaBD WHERE json_extract(jugada, '$.barcode') = ?", jugada.barcode);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
