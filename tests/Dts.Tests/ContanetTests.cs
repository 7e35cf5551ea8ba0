using System.IO;
using System.Text;
using Xunit;

public class ContanetTests
{
    // 014 export: without the Contanet OLE server nothing is exported and the data comes back as it was sent.
    [Fact]
    public void Export_WithoutOleServer_ReturnsDataUnchanged()
    {
        MemoryStream data = new MemoryStream(Encoding.UTF8.GetBytes("<MAESTROCONTABLE/>"));
        Stream result = new Elredor.DTS.Contanet.Contanet().Export(null, data);
        Assert.Same(data, result);
    }
}
