/*
 * Maps between a fixed set of identifier strings and the SoftwareGestion enum in both directions,
 * and declares the small enums used for import origin, context items, user level and validation
 * type. The two lookup methods are inverses for the eight package values that have a string.
 * Values outside those eight get no string, and any unrecognised string falls back to Ninguno.
 */
namespace Elredor.NavegaDoc.Data
{
    using System;

    public static class NavegaDocEnums
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so a string that differs only in letter case or
        /// braces is not recognised. A null argument matches no case and also yields Ninguno.
        /// </summary>
        public static SoftwareGestion ObtenerSoftwareGestionFromGuid(string guid_software_gestion)
        {
            // Ninguno is the result when nothing matches, because the switch has no default
            // branch.
            var x = SoftwareGestion.Ninguno;


            switch (guid_software_gestion)
            {
                case "ABCDEFGH-2cbc-4a47-a780-7ae01d5e0d13":
                    x = SoftwareGestion.Contaplus;
                    break;

                case "BBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13":
                    x = SoftwareGestion.Elredor;
                    break;

                case "CBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13":
                    x = SoftwareGestion.A3Software;
                    break;

                case "DBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13":
                    x = SoftwareGestion.Contanet;
                    break;

                case "EBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13":
                    x = SoftwareGestion.Conta3;
                    break;

                case "693B6570-C113-4bb2-B0FB-265072B01F76":
                    x = SoftwareGestion.Contasol;
                    break;

                case "69A68B53-3744-4cd5-87D9-2C6FB3074B67":
                    x = SoftwareGestion.EvdeNia;
                    break;

                case "70A68B53-3744-4cd5-87D9-2C6FB3074B67":
                    x = SoftwareGestion.Alritra;
                    break;

            }

            return x;
        }

        /// <summary>
        /// The reverse of ObtenerSoftwareGestionFromGuid. An alias such as A3 has the same value as
        /// A3Software, so it gets the same string.
        /// </summary>
        public static string ObtenerSoftwareGestionGuid(SoftwareGestion software)
        {
            // Ninguno, Sage, Gescon, Navision, Dynamics, Excel and lloyd match no case and return
            // this empty string.
            var r = String.Empty;

            switch (software)
            {
                case SoftwareGestion.Contaplus:
                    r = "ABCDEFGH-2cbc-4a47-a780-7ae01d5e0d13";
                    break;

                case SoftwareGestion.Elredor:
                    r = "BBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13";
                    break;

                case SoftwareGestion.A3Software:
                    r = "CBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13";
                    break;

                case SoftwareGestion.Contanet:
                    r = "DBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13";
                    break;

                case SoftwareGestion.Conta3:
                    r = "EBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13";
                    break;

                case SoftwareGestion.Contasol:
                    r = "693B6570-C113-4bb2-B0FB-265072B01F76";
                    break;

                case SoftwareGestion.EvdeNia:
                    r = "69A68B53-3744-4cd5-87D9-2C6FB3074B67";
                    break;

                case SoftwareGestion.Alritra:
                    r = "70A68B53-3744-4cd5-87D9-2C6FB3074B67";
                    break;

            }

            return r;
        }

        /// <summary>
        /// Elredor is the first member, so it is value 0 and the default of an unassigned field;
        /// Ninguno is not.
        /// </summary>
        public enum SoftwareGestion
        {
            /// <summary>
            /// Values are implicit from 0, so inserting or reordering a member here renumbers every
            /// member that follows it.
            /// </summary>
            Elredor,
            Contaplus,
            Contasol,
            Conta3,
            Contanet,
            Alritra,
            EvdeNia,
            A3Software,
            Ninguno,
            // Other names callers give the same packages.
            ContaPlus = Contaplus,
            dbcontaplus = Contaplus,
            A3 = A3Software,
            ALRITRA = Alritra,
            ECA = EvdeNia,
            Contamatica = EvdeNia,
            Desconocido = Ninguno,
            /// <summary>
            /// Implicit numbering continues from the alias just above it, Desconocido, which equals
            /// Ninguno (8). That makes Sage 9, Gescon 10, and so on up to lloyd 14. Because aliases
            /// share values, Enum.ToString on such a value may return either name.
            /// </summary>
            Sage,
            Gescon,
            Navision,
            Dynamics,
            Excel,
            lloyd
        }

        /// <summary>
        /// Members run from GestorDocumental = 0 to Client = 7, and the aliases add no new values.
        /// </summary>
        public enum TipoOrigenImportacion
        {
            /// <summary>
            /// Desde el gestor.. Referencia archivo físico
            /// </summary>
            GestorDocumental,
            Contable,
            Fiscal,
            Ninguno,
            CreacionManualEjercicio,
            OCR_CONTAMATICA,
            Master,
            Client,
            // Other names callers give the same origins; a fiscal period is read from its instance.
            APLICACION_CONTABLE = Contable,
            Manual = CreacionManualEjercicio,
            Desconocido = Ninguno,
            /// <summary>
            /// Instance shares the value 2 with Fiscal, so the two names compare equal.
            /// </summary>
            Instance = Fiscal
        }

        public enum ContextItemTypes
        {
            CompanyPeriod
        }

        public enum UserLevel
        {
            User,
            Supervisor
        }

        public enum ValidationType
        {
            Automatica
        }
    }
}
