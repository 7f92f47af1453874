/*
 * Wraps a Boletos ticket as an IJugada with a prize, a status, a message and a barcode. The static
 * builder makes one play per ticket, marks each ticket as scanned, passes the list to the shared
 * local store and returns the store's full list of plays. obtenerFecha parses the ticket's draw
 * date.
 */
using RalsaRex.Models;
using System;
using System.Collections.Generic;

namespace CalnoNex.Models
{
    public class JugadaEscaneada : IJugada
    {

        public double premio { get; set; }

        public int estado { get; set; }

        public string mensaje { get; set; }

        public String barcode { get; set; }
        public Boletos boleto { get; set; }

        public static List<IJugada> ObtenerListaJugadasAsync123(List<Boletos> listBoletos)
        {
            var list = new List<IJugada>();
            for (var i = 0; i < listBoletos.Count; i++)
            {
                JugadaEscaneada jugada = new JugadaEscaneada();
                // The prize is the list index, so the first ticket gets 0 and the third gets 2.
                jugada.premio = i;
                jugada.estado = 1;
                jugada.mensaje = "Prueba " + i.ToString();
                var bol = listBoletos[i];
                // bol is the caller's own ticket object, so these changed fields also show up in
                // listBoletos.
                bol.Nombre = "Escaneada " + i.ToString();
                bol.CombinacionGanadora = "Escaneada";
                bol.EsEscanedo = true;
                jugada.boleto = bol;
                list.Add(jugada);
            }

            var bdLocal = RalsaRex.Constants.bdLocal;
            bdLocal.AgregarJugada(list);
            return bdLocal.ObtenerJugadas();
        }

        public DateTime obtenerFecha()
        {
            if (this.boleto.FechaSorteo == null)
            {
                this.boleto.FechaSorteo = "2020-11-11";
            }
            return RalsaRex.Utils.CalendarioUtils.ObtenerFechaDatetime(this.boleto.FechaSorteo);
        }
    }
}
