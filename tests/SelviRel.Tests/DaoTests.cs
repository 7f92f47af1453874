/*
 * Runs the local DAO against a new, randomly named database file in the temp folder, so each test
 * starts from an empty store.
 */
using System.Collections.Generic;
using System.IO;
using CalnoNex.BDLocal;
using CalnoNex.Models;
using RalsaRex.Models;
using Xunit;

namespace SelviRel.Tests
{
    public class DaoTests
    {
        [Fact]
        public void PendingBasketKeepsOnlyTheLastBet()
        {
            var dao = new DAO(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db3"));
            // Adding a second basket replaces the first, so only one pending basket remains.
            Assert.True(dao.AgregarCesta(new CestaBD()));
            Assert.True(dao.AgregarCesta(new CestaBD()));
            Assert.Single(dao.ObtenerCesta());
            Assert.True(dao.BorrarCesta());
            Assert.Empty(dao.ObtenerCesta());
        }

        [Fact]
        public void ScannedTicketsAreKeptOncePerBarcode()
        {
            var dao = new DAO(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db3"));
            var jugada = new JugadaEscaneada { premio = 2.5, estado = 1, barcode = "A1", boleto = new Boletos { FechaSorteo = "2024-01-05" } };
            // Inserting the same barcode twice still stores only one ticket.
            Assert.True(dao.AgregarJugada(new List<IJugada> { jugada, jugada }));
            var guardada = (JugadaEscaneada)Assert.Single(dao.ObtenerJugadas());
            Assert.Equal(2.5, guardada.premio);
            // The nested boleto comes back with its fields, so it is stored together with the
            // play.
            Assert.Equal("2024-01-05", guardada.boleto.FechaSorteo);
            Assert.True(dao.BorrarJugada(guardada));
            Assert.Empty(dao.ObtenerJugadas());
        }
    }
}
