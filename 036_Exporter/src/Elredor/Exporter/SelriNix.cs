/*
 * Exports invoice XML to an Excel workbook at a path picked in a save dialog, and reports the
 * outcome as a one-row result XML stream. Export loads the XML into a DataSet, copies the Factura
 * rows into a flat table widened with four numbered groups of tax columns, then, for each line,
 * merges matching Datosvarios_QX values and fills the numbered tax slots from PorIVA rows found
 * through a per-line key table. FillSheet writes a fixed header row and one row per invoice line,
 * driven by three parallel lists of names, types and widths. SetCellValue formats each cell by its
 * column type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using C1.C1Excel;
using Multilenguaje;
using Elredor.Import_Export.Data;
using static Elredor.Import_Export.Interfaces;

namespace Elredor.Exporter
{
	public class SelriNix : IExportacion
	{
		/// <summary>
		/// Chooses how SetCellValue formats a cell; Number and Decimal take the same path and both
		/// end up as right-aligned decimals.
		/// </summary>
		internal enum ColumnType
		{
			Number,
			Decimal,
			Date,
			Text
		}

		/// <summary>
		/// One dialog per instance, reused across calls; Export resets its filter, title, extension
		/// and default name each time.
		/// </summary>
		private SaveFileDialog saveFileDialog = new SaveFileDialog();

		public SelriNix()
			: base()
		{
		}

		public Stream Export(IWin32Window parent, Stream InvoiceXMLData)
		{
			this.saveFileDialog.Filter = "Excel (*.xls)|*.xls|Todos los archivos (*.*)|*.*";
			this.saveFileDialog.Title = "Exportar Factura a Excel";
			this.saveFileDialog.DefaultExt = ".xls";
			// The default name is a timestamp in day_month_year_hour_minute_second order, so
			// repeated exports do not propose the same file.
			this.saveFileDialog.FileName = DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss");
			// Runs after the dialog setup but before the dialog is shown, so null or empty input
			// returns null without any prompt or result XML.
			if (InvoiceXMLData == null || InvoiceXMLData.Length == 0L)
			{
				return null;
			}
			// The single result row is added up front so every later branch only has to set its
			// ExportState.
			ExportDataWithoutAccount.ResultDataTable resultTable = new ExportDataWithoutAccount.ResultDataTable();
			ExportDataWithoutAccount.ResultRow resultRow = resultTable.NewResultRow();
			resultTable.AddResultRow(resultRow);
			MemoryStream resultStream = new MemoryStream();
			if (this.saveFileDialog.ShowDialog(parent) == DialogResult.OK)
			{
				string fileName = this.saveFileDialog.FileName;
				try
				{
					// Rewinds so ReadXml starts at the root even if the caller already read the
					// stream; a non-seekable stream is read from its current position.
					if (InvoiceXMLData.CanSeek)
					{
						InvoiceXMLData.Seek(0L, SeekOrigin.Begin);
					}
					DataSet invoiceData = new DataSet();
					XmlReaderSettings readerSettings = new XmlReaderSettings();
					// DTDs are ignored and no resolver is set, so reading never fetches external
					// entities.
					readerSettings.DtdProcessing = DtdProcessing.Ignore;
					readerSettings.XmlResolver = null;
					using (XmlReader reader = XmlReader.Create(InvoiceXMLData, readerSettings))
					{
						invoiceData.ReadXml(reader);
					}
					// If there is no Factura table, this empty table gets only the tax columns and
					// no rows, and the sheet ends up with headers only.
					DataTable invoiceTable = new DataTable();
					if (invoiceData.Tables["Factura"] != null)
					{
						// Clone copies the schema without rows; the rows are imported after the
						// tax columns exist so they carry those columns too.
						invoiceTable = invoiceData.Tables["Factura"].Clone();
					}
					// An empty TotalLinea column here makes the merge below create TotalLinea on
					// the invoice table; the tax step overwrites it when the key table exists.
					if (invoiceData.Tables["Datosvarios_QX"] != null && !invoiceData.Tables["Datosvarios_QX"].Columns.Contains("TotalLinea"))
					{
						invoiceData.Tables["Datosvarios_QX"].Columns.Add("TotalLinea");
					}
					// Slots are suffixed _0 to _3; a line matching more than four PorIVA rows
					// names a missing column, the assignment throws, and the export ends as KO.
					int taxGroups = 4;
					for (int i = 0; i < taxGroups; i++)
					{
						if (invoiceData.Tables["PorIVA"] != null)
						{
							foreach (DataColumn taxColumn in invoiceData.Tables["PorIVA"].Columns)
							{
								// For example, PorcentajeIVA in the first pass becomes
								// PorcentajeIVA_0; columns whose names contain Id or
								// TipoPorcentajeIva get no slot.
								string taxColumnName = taxColumn.ColumnName + "_" + i;
								if (invoiceTable.Columns.IndexOf(taxColumnName) == -1 && taxColumnName.IndexOf("Id") == -1 && taxColumnName.IndexOf("TipoPorcentajeIva") == -1)
								{
									invoiceTable.Columns.Add(taxColumnName);
								}
							}
						}
						invoiceTable.Columns.Add("BaseIVA_" + i);
						invoiceTable.Columns.Add("CuotaIVA_" + i);
					}
					if (invoiceData.Tables["Factura"] != null)
					{
						foreach (DataRow row in invoiceData.Tables["Factura"].Rows)
						{
							invoiceTable.ImportRow(row);
						}
					}
					foreach (DataRow invoiceRow in invoiceTable.Rows)
					{
						// Rows without a Linea value skip both merges and keep only their Factura
						// data.
						if (string.IsNullOrEmpty(Convert.ToString(invoiceRow["Linea"])))
						{
							continue;
						}
						int line = Convert.ToInt32(invoiceRow["Linea"]);
						if (invoiceData.Tables["Datosvarios_QX"] != null)
						{
							DataRow[] extraRows = invoiceData.Tables["Datosvarios_QX"].Select("Linea=" + line);
							foreach (DataRow extraRow in extraRows)
							{
								foreach (DataColumn extraColumn in invoiceData.Tables["Datosvarios_QX"].Columns)
								{
									string columnName = extraColumn.ColumnName;
									if (invoiceTable.Columns.IndexOf(columnName) == -1 && columnName.IndexOf("Id") == -1)
									{
										invoiceTable.Columns.Add(columnName);
									}
									if (columnName.IndexOf("Id") == -1)
									{
										// Id columns are never copied; when several extra rows
										// share a line, the last one's values win.
										invoiceRow[columnName] = extraRow[extraColumn.ColumnName];
									}
								}
							}
						}
						if (invoiceData.Tables[StringTable.j(-192501457)] != null)
						{
							DataRow[] lineTaxRows = invoiceData.Tables[StringTable.j(-192501457)].Select("Linea=" + line);
							// Builds a filter such as ClaveIVA IN ('A','B') from this line's keys;
							// single quotes are doubled so a key like O'X becomes 'O''X'.
							string filter = "ClaveIVA IN (";
							foreach (DataRow lineTaxRow in lineTaxRows)
							{
								filter = filter + (filter.EndsWith("(") ? "" : ",") + "'" + lineTaxRow["ClaveIVA"].ToString().Replace("'", "''") + "'";
							}
							filter += ") ";
							DataRow[] taxRows = invoiceData.Tables["PorIVA"].Select(filter);
							// The index advances for every matched row, not only S rows, so a slot
							// number follows the row's position in the Select result.
							int taxIndex = 0;
							decimal lineTotal = default(decimal);
							foreach (DataRow taxRow in taxRows)
							{
								string taxType = taxRow["TipoPorcentajeIva"].ToString();
								// Only S rows fill a slot; other rows leave their slot empty but
								// still use up an index.
								if (taxType == "S")
								{
									decimal taxAmount = default(decimal);
									decimal.TryParse(Convert.ToString(taxRow["IvaImpuesto"]), NumberStyles.Number, CultureInfo.InvariantCulture, out taxAmount);
									DataRow surchargeRow = null;
									// Looks for the first R row whose IvaImpuesto equals this
									// row's, e.g. 21 and 21; a candidate whose value does not
									// parse as a plain decimal is skipped.
									foreach (DataRow candidateRow in taxRows)
									{
										decimal candidateAmount = default(decimal);
										if (decimal.TryParse(candidateRow["IvaImpuesto"].ToString(), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out candidateAmount) && candidateRow["TipoPorcentajeIva"].ToString() == "R" && candidateAmount == taxAmount)
										{
											surchargeRow = candidateRow;
											break;
										}
									}
									invoiceRow[StringTable.j(-192501357) + taxIndex] = taxRow["BaseImponible"];
									invoiceRow["PorcentajeIVA_" + taxIndex] = taxRow["PorcentajeIVA"];
									invoiceRow["PorcentajeRE_" + taxIndex] = taxRow["IvaImpuesto"];
									invoiceRow["CuotaRE_" + taxIndex] = taxRow["ImporteRecargo"];
									invoiceRow[StringTable.j(-192501215) + taxIndex] = taxRow["PorcentajeRE"];
									if (!string.IsNullOrEmpty(taxRow["ImporteRecargo"].ToString()) && !string.IsNullOrEmpty(taxRow["PorcentajeRE"].ToString()))
									{
										// Adds the product of the two values, e.g. 100 and 0.21
										// add 21; when either is empty the line total is
										// unchanged.
										lineTotal += Convert.ToDecimal(taxRow["ImporteRecargo"], CultureInfo.InvariantCulture) * Convert.ToDecimal(taxRow["PorcentajeRE"], CultureInfo.InvariantCulture);
									}
									// BaseIVA_ and CuotaIVA_ take the paired R row's values and
									// stay empty when no R row matched.
									if (surchargeRow != null)
									{
										invoiceRow["BaseIVA_" + taxIndex] = surchargeRow["BaseImponible"];
										invoiceRow["CuotaIVA_" + taxIndex] = surchargeRow["PorcentajeIVA"];
									}
									surchargeRow = null;
								}
								taxIndex++;
							}
							// Needed when Datosvarios_QX is absent, because then the merge never
							// created the column.
							if (!invoiceTable.Columns.Contains("TotalLinea"))
							{
								invoiceTable.Columns.Add("TotalLinea");
							}
							// A line with no S rows gets a total of 0.
							invoiceRow["TotalLinea"] = lineTotal;
						}
					}
					// Linea is removed only after every per-line lookup, since all of them filter
					// on it.
					if (invoiceTable != null && invoiceTable.Columns.Contains("Linea"))
					{
						invoiceTable.Columns.Remove("Linea");
					}
					C1XLBook book = new C1XLBook();
					XLSheet sheet = book.Sheets[0];
					sheet.Name = StringTable.j(-192501248);
					FillSheet(invoiceTable, sheet, false, book);
					book.Save(fileName);
					book.Dispose();
					invoiceData.Dispose();
					resultRow.ExportState = "OK";
					MessageBox.Show(Multilenguaje.Multilenguaje.GetString("ExportacionCompletada_InformacionExitoNextString"), Multilenguaje.Multilenguaje.GetString("_InformacionNextString"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				catch
				{
					MessageBox.Show(Multilenguaje.Multilenguaje.GetString("ExportacionErronea_ExportacionErronea"), Multilenguaje.Multilenguaje.GetString("_InformacionNextString"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					resultRow.ExportState = "KO";
				}
			}
			else
			{
				resultRow.ExportState = "Cancelled";
			}
			// Written on every path that got past the input check, so callers always get OK, KO or
			// Cancelled.
			resultTable.WriteXml(resultStream);
			resultStream.Seek(0L, SeekOrigin.Begin);
			return resultStream;
		}

		private void FillSheet(DataTable table, XLSheet sheet, bool reserved, C1XLBook book)
		{
			// Headers go on row index 1 and data starts at 2, leaving row 0 empty.
			int rowIndex = 1;
			XLColumn column = new XLColumn();
			XLRow headerRow = new XLRow();
			XLStyle headerStyle = new XLStyle(book);
			Font headerFont = new Font("Arial", 10f, FontStyle.Bold);
			// Each name serves as a resource key for the header text and as the DataRow column
			// read for that cell; this list, the type list and the width list must stay aligned,
			// 41 entries each.
			List<string> columnNames = new List<string>
			{
				"Pedido Venta", "Albarán Venta", "Linea Albarán", "Nº Serie albarán", "Id.Fiscal Autofactura", "Razón Social Autofactura", "Cod. Colaborador Autofactura", "Nombre Autofactura", "Dirección Autofactura", "Observaciones Autofactura",
				"TotalLinea", StringTable.j(-192500826), StringTable.j(-192500863), StringTable.j(-192500750), StringTable.j(-192500762), StringTable.j(-192500778), StringTable.j(-192500792), StringTable.j(-192500680), StringTable.j(-192500694), StringTable.j(-192500705),
				StringTable.j(-192500622), StringTable.j(-192500634), StringTable.j(-192500650), StringTable.j(-192500664), StringTable.j(-192500552), StringTable.j(-192500566), StringTable.j(-192500577), StringTable.j(-192500494), StringTable.j(-192500506), StringTable.j(-192500522),
				StringTable.j(-192500536), StringTable.j(-192500424), StringTable.j(-192500438), StringTable.j(-192500449), StringTable.j(-192500366), StringTable.j(-192500378), StringTable.j(-192500394), StringTable.j(-192500408), StringTable.j(-192500296), StringTable.j(-192500310),
				StringTable.j(-192500321)
			};
			List<ColumnType> columnTypes = new List<ColumnType>
			{
				ColumnType.Text, ColumnType.Text, ColumnType.Text, ColumnType.Text, ColumnType.Text, ColumnType.Text, ColumnType.Text, ColumnType.Text, ColumnType.Text, ColumnType.Text,
				ColumnType.Number, ColumnType.Number, ColumnType.Number, ColumnType.Number, ColumnType.Decimal, ColumnType.Number, ColumnType.Decimal, ColumnType.Number, ColumnType.Decimal, ColumnType.Number,
				ColumnType.Number, ColumnType.Decimal, ColumnType.Number, ColumnType.Decimal, ColumnType.Number, ColumnType.Decimal, ColumnType.Number, ColumnType.Number, ColumnType.Decimal, ColumnType.Number,
				ColumnType.Decimal, ColumnType.Number, ColumnType.Decimal, ColumnType.Number, ColumnType.Number, ColumnType.Decimal, ColumnType.Number, ColumnType.Decimal, ColumnType.Number, ColumnType.Decimal,
				ColumnType.Number
			};
			List<int> columnWidths = new List<int>
			{
				1300, 4000, 1500, 1600, 700, 4000, 1500, 1200, 1200, 1900,
				1900, 1900, 1400, 2000, 1100, 800, 1800, 1500, 1600, 1600,
				2000, 1100, 800, 1800, 1500, 1600, 1600, 2000, 1100, 800,
				1800, 1500, 1600, 1600, 2000, 1100, 800, 1800, 1500, 1600,
				1600
			};
			int columnIndex = 0;
			headerRow = sheet.Rows[1];
			headerStyle.Font = headerFont;
			headerStyle.AlignHorz = XLAlignHorzEnum.Center;
			headerRow.Style = headerStyle;
			foreach (string columnName in columnNames)
			{
				XLCell headerCell = sheet[rowIndex, columnIndex];
				// Only the header text is translated; cell lookups use the untranslated name.
				headerCell.Value = Multilenguaje.Multilenguaje.GetString(columnName);
				column = sheet.Columns[columnIndex];
				column.Width = columnWidths[columnIndex];
				columnIndex++;
			}
			rowIndex++;
			// Sheet rows follow the table's row order; table columns not listed here are not
			// written.
			foreach (DataRow row in table.Rows)
			{
				int cellIndex = 0;
				foreach (string columnName in columnNames)
				{
					XLCell cell = sheet[rowIndex, cellIndex];
					SetCellValue(cell, row, columnTypes[cellIndex], columnName, book);
					cellIndex++;
				}
				rowIndex++;
				cellIndex = 0;
			}
		}

		private void SetCellValue(XLCell cell, DataRow row, ColumnType columnType, string columnName, C1XLBook book)
		{
			string text = string.Empty;
			XLStyle style = new XLStyle(book);
			switch (columnType)
			{
			case ColumnType.Number:
			case ColumnType.Decimal:
				try
				{
					// Null or empty values are written as 0.
					if (row[columnName] != DBNull.Value && !string.IsNullOrEmpty(row[columnName].ToString()))
					{
						// A value equal to this marker string is also written as 0 rather than
						// parsed.
						if (row[columnName].ToString() == StringTable.j(-192500238))
						{
							cell.Value = 0;
						}
						else
						{
							cell.Value = Convert.ToDecimal(row[columnName], CultureInfo.InvariantCulture);
						}
					}
					else
					{
						cell.Value = 0;
					}
				}
				catch
				{
					// A column missing from the row or a value that does not convert also yields
					// 0.
					cell.Value = 0;
				}
				style.AlignHorz = XLAlignHorzEnum.Right;
				cell.Style = style;
				break;
			case ColumnType.Date:
				try
				{
					text = Convert.ToString(row[columnName]);
					if (!string.IsNullOrEmpty(text))
					{
						// The date is stored as formatted text, not as a date value; empty or
						// unconvertible input gives an empty cell.
						cell.Value = Convert.ToDateTime(row[columnName]).ToString(StringTable.j(-192500230));
					}
					else
					{
						cell.Value = string.Empty;
					}
				}
				catch
				{
					cell.Value = string.Empty;
				}
				break;
			default:
				try
				{
					// Text is trimmed; a missing column gives an empty cell.
					cell.Value = row[columnName].ToString().Trim();
				}
				catch
				{
					cell.Value = string.Empty;
				}
				break;
			}
		}
	}
}
