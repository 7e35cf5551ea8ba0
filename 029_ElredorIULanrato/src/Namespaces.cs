// Espacios de nombres que FrmConflict importa sin usar ningún tipo de ellos.
namespace Elredor.Interfaces.NavegadocClient { }
namespace Elredor.Navegadoc.ObjectsRepository { }
