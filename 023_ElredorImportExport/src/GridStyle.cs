/*
 * Gives a C1FlexGrid a fixed read-only look. Fixed cells become bold, centred text on a light
 * background with flat borders. Selection is by whole row, with a custom highlight colour that
 * stays visible, no focus rectangle, no sorting and a stretched last column.
 */
using C1.Win.C1FlexGrid;
using System.Drawing;
using System.Windows.Forms;

namespace Elredor.Import_Export
{
  public static class GridStyle
  {
    public static void SetGridStyle(C1FlexGrid grid)
    {
      CellStyle cs_fixed = grid.Styles["Fixed"];
      cs_fixed.BackColor = Color.FromArgb(255, 234, 241, 250);
      cs_fixed.ForeColor = SystemColors.ControlText;
      cs_fixed.Border.Style = BorderStyleEnum.Flat;
      cs_fixed.Border.Color = SystemColors.GradientInactiveCaption;
      // Building the font from the existing one keeps its family and size and only adds bold.
      cs_fixed.Font = new Font(cs_fixed.Font, FontStyle.Bold);
      cs_fixed.TextAlign = TextAlignEnum.CenterCenter;

      grid.VisualStyle = VisualStyle.Custom;
      grid.SelectionMode = SelectionModeEnum.Row;
      grid.FocusRect = FocusRectEnum.None;
      grid.AllowEditing = false;
      grid.Styles[CellStyleEnum.Highlight].BackColor = Color.FromArgb(255, 255, 186, 16);
      grid.AllowSorting = AllowSortingEnum.None;
      grid.ShowSort = false;
      grid.ExtendLastCol = true;
      grid.HighLight = HighLightEnum.Always;
      
      // Rows are never drawn shorter than 24 pixels.
      grid.Rows.MinSize = 24;
    }
  }
}
