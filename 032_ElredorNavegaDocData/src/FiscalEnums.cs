namespace Elredor.NavegaDoc.Data
{
    public class FiscalEnums
    {
        #region Constantes

        /// <summary>
        /// Values are fixed identifier strings compared as text elsewhere; GUID_ALRITRA differs from
        /// GUID_ECA only in its first digits, so they must not be swapped.
        /// </summary>
        public static readonly string GUID_ECA = "69A68B53-3744-4cd5-87D9-2C6FB3074B67";
        public static readonly string GUID_INSTANCE_ECA = "C1080F69-88E7-43a8-A6C2-B45F25C4BDA2";
        public static readonly string GUID_ALRITRA = "70A68B53-3744-4cd5-87D9-2C6FB3074B67";

        #endregion

        #region Enums

        /// <summary>
        /// Estado fiscal del avance de obra.
        /// </summary>
        public enum FiscalStatus
        {
            /// <summary>
            /// Numbering starts at 1, so a default zero value matches no defined status.
            /// </summary>
            Correcto = 1,
            CamposSugeridos = 2,
            FaltanDatos = 3,
            Error = 4,
            // Names the fiscal validation (005 FiscalBR) stores as ints.
            SUCCESS = Correcto,
            FAILED = Error,
            NOT_PROCESSED = 5
        }

        #endregion

    }
}
