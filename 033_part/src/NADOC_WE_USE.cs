/// <summary>
/// Names of the link between a NavegaDoc folder and an ERP folder (ProfileInstallerForm): the
/// folder inside the NavegaDoc folder and the file in it that holds the ERP folder id.
/// </summary>
internal static class NADOC_WE_USE
{
    internal const string NAVEGADOC_LINKED_TO_FOLDER = "_erp_link";
    internal const string FILE_NAVEGADOC_LINKED_TO_FOLDER = "erp_folder.id";
}
