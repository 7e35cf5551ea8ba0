// Stand-in for ComponentOne C1Zip (namespace C1.C1Zip). The project only imports the namespace (033 AppGlobals).
namespace C1.C1Zip
{
    public class C1ZipFile
    {
    }
}
