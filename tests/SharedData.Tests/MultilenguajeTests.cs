using System.Globalization;
using Xunit;

namespace SharedData.Tests
{
    // The language table and culture are static, so these tests do not run beside each other.
    [Collection("Multilenguaje")]
    public class MultilenguajeTests
    {
        [Fact]
        public void GetString_ReturnsTheTextOfTheCultureAndFallsBackToSpanish()
        {
            Multilenguaje.Multilenguaje.culture = CultureInfo.GetCultureInfo("es-ES");
            Assert.Equal("Seleccione al menos un documento.", Multilenguaje.Multilenguaje.GetString("msgSelectAtLeastOneDocument"));

            // A culture with no table of its own reads the default one.
            Multilenguaje.Multilenguaje.culture = CultureInfo.GetCultureInfo("en-US");
            Assert.Equal("Seleccione al menos un documento.", Multilenguaje.Multilenguaje.GetString("msgSelectAtLeastOneDocument"));

            // A null culture goes back to the default.
            Multilenguaje.Multilenguaje.culture = null;
            Assert.Equal("es-ES", Multilenguaje.Multilenguaje.culture.Name);
        }

        [Fact]
        public void GetString_WithoutEntry_ReturnsTheKeyThroughTheUserWords()
        {
            Assert.Equal("Texto sin traducir", Multilenguaje.Multilenguaje.GetString("Texto sin traducir"));
            Assert.Equal(string.Empty, Multilenguaje.Multilenguaje.GetString(null));

            Multilenguaje.Multilenguaje.UserDictionary["empresa"] = "cliente";
            try
            {
                Assert.Equal("Nueva cliente", Multilenguaje.Multilenguaje.GetString("Nueva Empresa"));
            }
            finally
            {
                Multilenguaje.Multilenguaje.UserDictionary.Remove("empresa");
            }
        }
    }
}
