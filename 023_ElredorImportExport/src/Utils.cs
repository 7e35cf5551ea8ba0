/*
 * Small UI helpers: NIF normalisation, and recursive translation of interface text through
 * Multilenguaje.GetString. Translation walks a control and all its child controls depth-first. For
 * C1 ribbons it also walks tabs, groups, items and split-button sub-items, because these are not
 * child controls.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Elredor.Import_Export;
using Multilenguaje;
using System.Data.OleDb;

namespace Elredor.Import_Export
{
  public static class Utils
  {
    /// <summary>
    /// Null and empty values are returned unchanged; otherwise the NIF is upper-cased with the
    /// current culture and trimmed, so " x1234567l " becomes "X1234567L".
    /// </summary>
    public static string NormalizeNIF(string nif)
    {
      if(!string.IsNullOrEmpty(nif))
        return nif.ToUpper().Trim();

      return nif;
    }

    #region Soporte para multi Idioma de la interfaz

    public static void SetMultiLanguage(Control control)
    {
      if (control == null) return;

      // actualiza el texto
      if (control.GetType().Name != "WebBrowser")
        control.Text = Multilenguaje.Multilenguaje.GetString(control.Text);


      // busca el texto en los hijos de forma recursiva
      foreach (Control subControl in control.Controls)
        SetMultiLanguage(subControl);

      // Ribbon
      if (control is C1.Win.C1Ribbon.C1Ribbon)
      {
        C1.Win.C1Ribbon.C1Ribbon ribbon = control as C1.Win.C1Ribbon.C1Ribbon;

        // recorremos las pestañas
        foreach (C1.Win.C1Ribbon.RibbonTab tab in ribbon.Tabs)
        {
          // actualizamos el nombre
          tab.Text = Multilenguaje.Multilenguaje.GetString(tab.Text);

          // recorremos los grupos
          foreach (C1.Win.C1Ribbon.RibbonGroup group in tab.Groups)
          {
            // actualizamos
            group.Text = Multilenguaje.Multilenguaje.GetString(group.Text);

            // recorremos los elementos
            SetMultiLanguage(group.Items);
          }
        }
      }

    }

    /// <summary>
    /// Overload resolution picks this version for group.Items and spbtn.Items by their static type,
    /// then each item goes to the per-item overload.
    /// </summary>
    static void SetMultiLanguage(C1.Win.C1Ribbon.RibbonItemCollection ribbonItemCollection)
    {
      // recorremos los elementos
      foreach (C1.Win.C1Ribbon.RibbonItem item in ribbonItemCollection)
        SetMultiLanguage(item);
    }

    static void SetMultiLanguage(C1.Win.C1Ribbon.RibbonItem item)
    {
        // Dispatch is on the exact runtime type name, so other item kinds and subclasses with
        // different names are left untranslated. Separators have only their tooltip translated,
        // and split buttons also recurse into their own items.
        switch (item.GetType().Name)
        {
          case "RibbonButton":
            C1.Win.C1Ribbon.RibbonButton btn = item as C1.Win.C1Ribbon.RibbonButton;

            if (btn != null)
            {
              btn.Text = Multilenguaje.Multilenguaje.GetString(btn.Text);
              btn.ToolTip = Multilenguaje.Multilenguaje.GetString(btn.ToolTip);
            }
            break;
          case "RibbonLabel":
            C1.Win.C1Ribbon.RibbonLabel lbl = item as C1.Win.C1Ribbon.RibbonLabel;

            if (lbl != null)
            {
              lbl.Text = Multilenguaje.Multilenguaje.GetString(lbl.Text);
              lbl.ToolTip = Multilenguaje.Multilenguaje.GetString(lbl.ToolTip);
            }
            break;
          case "RibbonSeparator":
            C1.Win.C1Ribbon.RibbonSeparator spr = item as C1.Win.C1Ribbon.RibbonSeparator;

            if (spr != null)
            {
              spr.ToolTip = Multilenguaje.Multilenguaje.GetString(spr.ToolTip);
            }
            break;
          case "RibbonSplitButton":
            C1.Win.C1Ribbon.RibbonSplitButton spbtn = item as C1.Win.C1Ribbon.RibbonSplitButton;

            if (spbtn != null)
            {
              spbtn.Text = Multilenguaje.Multilenguaje.GetString(spbtn.Text);
              spbtn.ToolTip = Multilenguaje.Multilenguaje.GetString(spbtn.ToolTip);

              // recursivo sobre los items del spbtn
              SetMultiLanguage(spbtn.Items);
            }
            break;
        }
    }
    #endregion

  }
}
