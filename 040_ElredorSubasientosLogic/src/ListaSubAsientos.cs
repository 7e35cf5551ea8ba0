/*
 * Keeps the sub-entries of one entry in a SortedList keyed by IDSubasiento, so they stay in key
 * order. AnnadirSubasiento builds and stores one; the BorrarSubasiento overloads remove by
 * position or by key.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Elredor.SubasientosLogic
{
    /// <summary>
    /// The sub-entries of an asiento, keyed by their IDSubasiento.
    /// </summary>
    public class ListaSubAsientos
    {
        public SortedList<string, SubAsiento> listaSubAsientos = new SortedList<string, SubAsiento>();

        public SubAsiento AnnadirSubasiento(int idTipoSubasiento, int idCategoriaSubasiento, string codSubctaRef, DataRow[] cjtoDataRowApuntes, int idApunteRef, decimal debemenoshaber, bool estaSaldado, bool estaGrapado)
        {
            SubAsiento subasiento = new SubAsiento(cjtoDataRowApuntes, idTipoSubasiento, idCategoriaSubasiento, codSubctaRef, idApunteRef, debemenoshaber, estaSaldado, estaGrapado);
            // SortedList.Add throws ArgumentException when a sub-entry with the same IDSubasiento
            // is already present.
            listaSubAsientos.Add(subasiento.IDSubasiento, subasiento);
            return subasiento;
        }

        public void BorrarSubasiento(int indice)
        {
            // The index counts in key order, not in insertion order.
            listaSubAsientos.RemoveAt(indice);
        }

        public void BorrarSubasiento(SubAsiento subasiento)
        {
            // Removing an id that is not present does nothing.
            listaSubAsientos.Remove(subasiento.IDSubasiento);
        }
    }
}
