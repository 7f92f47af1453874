using System.IO;
using CalnoNex.BDLocal;
using Xunit;

namespace SelviRel.Tests
{
    public class DaoTests
    {
        [Fact]
        public void PendingBasketKeepsOnlyTheLastBet()
        {
            var dao = new DAO(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db3"));
            Assert.True(dao.AgregarCesta(new CestaBD()));
            Assert.True(dao.AgregarCesta(new CestaBD()));
            Assert.Single(dao.ObtenerCesta());
            Assert.True(dao.BorrarCesta());
            Assert.Empty(dao.ObtenerCesta());
        }
    }
}
