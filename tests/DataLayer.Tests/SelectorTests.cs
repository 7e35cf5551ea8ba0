/*
 * Checks that a server type with no matching backend leaves Neutral_BBDD inert rather than
 * throwing.
 */
using System.Data;
using Elredor.Neutral_BBDD;
using Xunit;

namespace DataLayer.Tests
{
    public class SelectorTests
    {
        [Fact]
        public void TypeWithoutBackendConnectsNothing()
        {
            using (Neutral_BBDD db = new Neutral_BBDD())
            {
                // The value 99 selects no backend, so connecting fails, later calls return false
                // and getLastError stays empty.
                Assert.False(db.connectDataBase(new Estructuras.ParametrosConexion { tipoServidorBBDD = (Enumerados.TipoServidorBBDD)99 }));
                Assert.False(db.consulta("select 1", new DataTable()));
                Assert.False(db.ejecutaCommando("delete from x"));
                Assert.Equal(string.Empty, db.getLastError());
            }
        }
    }
}
