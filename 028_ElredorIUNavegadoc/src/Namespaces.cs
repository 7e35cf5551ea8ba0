// Espacios de nombres que los formularios importan sin usar ningún tipo de ellos.
namespace Elredor.IUContamatica.Forms { }
namespace Elredor.IUContamatica.Main { }
