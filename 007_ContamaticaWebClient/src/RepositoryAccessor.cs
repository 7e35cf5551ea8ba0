using Elredor.Contamatica;


/// <summary>
/// Holds the repository passed in; it is never null-checked here.
/// </summary>
internal sealed class RepositoryAccessor
{
    private Repositorio m_Repositorio;

    public RepositoryAccessor(Repositorio repositorio)
    {
        m_Repositorio = repositorio;
    }
}
