// Namespaces that FormEditAsientosAsociados imports; none of their classes is used there.
namespace Elredor.NavegaDoc.Common.Extensions { }
namespace Elredor.NavegaDoc.Common.Zip { }
namespace Elredor.NavegaDoc.Hypertrieve { }
namespace Elredor.NavegaDoc.Hypertrieve.Serialization { }
