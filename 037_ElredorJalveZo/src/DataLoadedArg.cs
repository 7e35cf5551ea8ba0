/*
 * Event arguments that hand a loaded DataSet to handlers through a public field.
 */
using System;
using System.Data;

namespace Elredor.JalveZo
{
    public class DataLoadedArg : EventArgs
    {
        public DataSet data;

        public DataLoadedArg(DataSet data)
        {
            this.data = data;
        }
    }
}
