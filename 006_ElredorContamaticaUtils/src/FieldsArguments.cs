using System;

namespace Elredor.ContamaticaUtils
{
    /// <summary>
    /// A semantic field involved in an event, with the name it had before (when it was renamed).
    /// </summary>
    public class FieldsArguments : EventArgs
    {
        public FieldInfo Field;
        public string OldName;

    }
}
