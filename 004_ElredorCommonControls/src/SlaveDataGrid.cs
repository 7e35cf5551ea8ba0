using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Elredor.Common.Controls
{
    /// <summary>
    /// Clase que deriva de DataGridView y se utiliza en conjunto con otros controles a modo de auto-complete.
    /// Existen los controles <b>maestros</b>, que son los sobre los que efectuará la acción, y la grid,
    /// que actuará como <b>esclava</b>, mostrando los datos en pantalla para facilitar la selección.
    /// La particularidad de esta clase es que permite ajustar, no sólo la posición y tamaño de los componentes,
    /// sino también el código del evento que se realizará cuando exista coincidencia con el Texto deseado, determinado
    /// por la selección, la elección del producto de dicha selección. Además permite establecer el campo de la grid
    /// en el añadimos la selección, con lo cual podemos usar el mismo control para N tipos en N columnas.
    /// </summary>
    public class SlaveDataGrid : DataGridView
    {
        #region "Declaraciones"

        //column to search the text
        private string[] _search_columns;

        /// <summary>
        /// Entry of the master that currently owns the grid; null while no master is active, and
        /// every key and click handler does nothing in that state.
        /// </summary>
        private Fila _actual_fila;
        private DataTable _datos;

        //database of the master controls
        private Dictionary<string, Fila> _filaMaestre;

        //show all rows when the master control is empty
        private bool _show_all_rows;

        //base filter and sort
        private string _filterBase;
        private string _sortBase;

        //searching mode
        private SearchTypeEnum _type;

        #endregion

        #region "Constructors and initializers"

        /// <summary>
        /// Constructor del SlaveGrid
        /// </summary>
        /// <param name="name">Nombre por el que se referenciará la grid</param>
        /// <param name="columns_to_search">Columas del DataTable en las que se realizará la búsqueda</param>
        /// <param name="columns_to_show">Columnas del DataTable que se mostrarán en la grid</param>
        /// <param name="values">Valores de referencia para realizar la búsqueda</param>
        public SlaveDataGrid(string name, string[] columns_to_search, string[] columns_to_show, DataTable values)
        {
            /*ID de la propiedad*/
            this.Name = name;

            // Both start empty because the filter code compares them against string.Empty; a null
            // BaseFilter or BaseSort would behave differently there.
            _sortBase = string.Empty;
            _filterBase = string.Empty;

            /*Ajustamos a nuestros menesteres*/
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;

            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AutoGenerateColumns = false;
            AutoSize = false;

            BorderStyle = BorderStyle.None;

            ReadOnly = true;

            ShowEditingIcon = false;
            ShowRowErrors = true;
            RowHeadersVisible = false;
            VirtualMode = false;

            ColumnHeadersVisible = false;

            _search_columns = columns_to_search;

            _datos = values;

            _filaMaestre = new Dictionary<string, Fila>();

            _show_all_rows = false;

            TabStop = false;

            ResizeRedraw = false;

            ImeMode = ImeMode.NoControl;

            _type = SearchTypeEnum.contains;

            _actual_fila = null;

            DataGridViewTextBoxColumn anyadida = null;

            foreach (var column in columns_to_show)
            {
                DataGridViewTextBoxColumn textbox = new DataGridViewTextBoxColumn();
                textbox.DataPropertyName = textbox.Name = column;
                Columns.Add(textbox);

                // Only the first column gets a fixed width; the loop reapplies it each pass, which
                // has no further effect.
                Columns[0].Width = 88;
                anyadida = textbox;
            }

            // The last column shown fills the remaining width; with no columns to show there is
            // nothing to stretch.
            if(anyadida != null)
                anyadida.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            // The same overloaded name EventoClick is bound to click, scroll, key-down and
            // key-press; C# picks the overload from each event's delegate type.
            CellClick += EventoClick;

            Scroll += EventoClick;

            KeyDown += EventoClick;

            KeyPress += EventoClick;

            Visible = false;
            // The grid starts hidden and zero-sized until a master gains focus.
            Width = Height = 0;
        }
        #endregion

        #region "Events and delegates"

        /// <summary>
        /// Raised after a chosen row's value has been written into the master control's Text;
        /// selected_row is the row from the filtered copy of the table, not from DataTableSource.
        /// </summary>
        public delegate void SlaveGridMatchEvent(Control sender, Control master_control, DataRow selected_row);

        /// <summary>
        /// Evento que se lanza al hacer click con el control esclavo...
        /// Se puede utilizar en el acoplamiento de masters y slaves, si...
        /// Si queremos que se nos resalte una grid y se haga un refresco...
        /// </summary>
        public event SlaveGridMatchEvent SlaveGridMatch;

        /// <summary>
        /// Raised when a master gains focus, after the grid is positioned but before
        /// DataTableSource is copied, so a handler can still replace DataTableSource and the new
        /// table will be shown.
        /// </summary>
        public delegate void SlaveGridOnOpen(Control sender, Control master_control);

        /// <summary>
        /// Evento lanzado cuando la slave grid aparece, de forma que podamos modificar el DataSource.
        /// </summary>
        public event SlaveGridOnOpen SlaveGridOpen;

        /// <summary>
        /// automatic picks per search: text that parses as an invariant-culture decimal uses start
        /// (prefix match), anything else uses contains.
        /// </summary>
        public enum SearchTypeEnum { contains, start, automatic, byFirstCharactersANDbyTextContent = automatic }

        #endregion

        #region "Properties"

        public bool ShowAllRowsOnEmptyControl
        {
            get { return _show_all_rows; }
            set { _show_all_rows = value; }
        }

        /// <summary>
        /// Filtro fijo asignado a la grid, de tal forma que aparezca todo lo que cumpla la condición,
        /// y luego se de la posibilidad de seguir buscando.
        /// </summary>
        public string BaseFilter
        {
            get { return _filterBase; }
            set { _filterBase = value; }
        }

        public string BaseSort
        {
            get { return _sortBase; }
            set { _sortBase = value; }
        }

        /// <summary>
        /// Sets and returns the searching mode of the esclave grid relative to the master's text box
        /// </summary>
        public SearchTypeEnum SearchType
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// datatable que nos brinda la posibilidad de cargar su contenido tras apertura del control, para poder
        /// ir modificando la vista
        /// </summary>
        public DataTable DataTableSource
        {
            get { return _datos; }
            set { _datos = value; }
        }

        #endregion

        #region "Functions and procedures"

        /// <summary>
        /// Añadir un control para realizar el auto-complete
        /// </summary>
        /// <param name="control">Control al que aplicar SlaveGrid</param>
        /// <param name="position">Dónde se debe mostrar el control en 3d, respecto a él</param>
        /// <param name="column_value">columna cuyo valor que adquirira la propiedad cuando termine de interactuar</param>
        public void AddMaster(Control control, Rectangle position, string column_value)
        {
            // Each master feeds the grid through four events: arrows, Enter and Esc in KeyDown,
            // refiltering on TextChanged, hiding on Leave, and positioning and reloading on Enter.
            control.KeyDown += EventoFocus;
            control.TextChanged += EventoClick;
            control.Leave += EventoMaestroEsclavo;
            control.Enter += EventoEnFoco;

            Fila new_register = new Fila();

            new_register.Maestro = control;
            new_register.Posicion = position;
            new_register.Columna_valor = column_value;

            // position is a rectangle in the master's Parent coordinates, because the grid is
            // moved into that Parent before it is placed there.
            _filaMaestre.Add(control.Name, new_register);
        }

        /// <summary>
        /// Coloca la grid en el rectángulo indicado
        /// </summary>
        /// <param name="rec">rectangulo del control Parent en el que se encuadrará</param>
        public void Show(Rectangle rec)
        {
            Top = rec.Top;
            Left = rec.Left;
            Size = rec.Size;
        }

        /// <summary>
        /// Método que ejecuta la función de buscar en la tabla datos.
        /// </summary>
        /// <param name="e"></param>
        private void EventoClick(Fila e)
        {
            Control master = e.Maestro;

            string text = master.Text;

            DataView datos = DataSource as DataView;

            bool show = true;

            if (datos != null)
            {
                //necesitamos eliminar los espacios en blanco, pues cuando la selección es automatica
                //y hay espacios...
                string text_auto_filter = Regex.Replace(text, @"\s+", string.Empty);
                // Single quotes are doubled so the text stays inside the quoted DataView filter
                // literal; "O'Neil" becomes O''Neil.
                text_auto_filter = text_auto_filter.Replace("'", "''");
                string text_contains_filter = text.Replace("'", "''");

                //realizamos el filtro en la propiedad
                try
                {
                    string filter = string.Empty;
                    
                    if (text_auto_filter != string.Empty)
                    {
                        //sobre cada columna en la propiedad referenciamos el texto, de tal forma que la
                        //propiedad filtará las que coincidan con alguna de las columnas y el texto
                        foreach (string column in _search_columns)
                        {
                            if (filter != string.Empty)
                                filter += " OR ";

                            SearchTypeEnum type = _type;

                            if (type == SearchTypeEnum.automatic)
                            {
                                decimal result = 0;
                                bool is_decimal = decimal.TryParse(text_auto_filter, NumberStyles.Float,
                                    CultureInfo.InvariantCulture, out result);

                                type = is_decimal ? SearchTypeEnum.start : SearchTypeEnum.contains;
                            }
                            
                            if (type == SearchTypeEnum.contains)
                            {
                                // The filter is an OR across all search columns; with columns A
                                // and B and text x, contains mode yields A like '%x%' OR B like
                                // '%x%'.
                                filter += string.Format("{0} like '%{1}%'", column, text_contains_filter);
                            }
                            else
                            {
                                filter += string.Format("{0} like '{1}%'", column, text_auto_filter);
                            }
                        }

                        if (_filterBase != string.Empty)
                        {
                            // The base filter is ANDed around the whole OR group; the parentheses
                            // keep its own ORs from mixing with the search terms.
                            filter = string.Format("({0}) AND ({1})", _filterBase, filter);
                        }
                    }
                    else if (ShowAllRowsOnEmptyControl)
                    {
                        // With empty text and ShowAllRowsOnEmptyControl set, only the base filter
                        // applies, or no filter at all if it is empty.
                        filter = BaseFilter;
                    }
                    else
                    {
                        // The filter is meant to match no rows; it names the column CCodigo, so a
                        // table without that column makes RowFilter throw and the grid stays
                        // hidden.
                        filter = "CCodigo LIKE '-1'";
                    }
                    
                    datos.RowFilter = filter;
                    datos.Sort = _sortBase;
                }
                catch
                {
                    // An invalid filter expression, such as a wrong column name or a bad base
                    // filter, hides the grid instead of letting the exception propagate.
                    show = false;
                }
            }

            //filtramos...
            if (show && datos != null && datos.Count > 0 && master.Focused)
            {
                if (master.Text.Trim() == string.Empty && !ShowAllRowsOnEmptyControl)
                    show = false;

                //si la propiedad sólo tiene una fila, significa que el texto del control es igual al valor
                //de esa columna, luego es absurdo mostrar la grid....
                if (datos.Count == 1)
                {
                    // The value is converted to text, so numeric or DBNull values compare as strings.
                    show = Convert.ToString(datos[0][e.Columna_valor]) != master.Text;
                }
            }
            else
            {
                show = false;
            }

            // The height starts at a 5-pixel margin and adds each row, capped by the master's
            // rectangle and by the space left in Parent below Top, also less 5.
            int rowstimesSize = 5;

            if (show)
            {
                if (!this.Visible)
                {
                    BringToFront();

                    Visible = true;
                }

                //asignamos el tamaño de la grid en función de filas que muestre...
                foreach (DataGridViewRow row in this.Rows)
                {
                    rowstimesSize += row.Height;
                }

                if (this.ColumnHeadersVisible)
                {
                    rowstimesSize += ColumnHeadersHeight;
                }

                Height = rowstimesSize > e.Posicion.Height ? e.Posicion.Height : rowstimesSize;

                // Parent must not be null here; EventoEnFoco has placed the grid in the master's
                // Parent before any filtering.
                if (Height > this.Parent.Height - this.Top - 5)
                {
                    Height = this.Parent.Height - this.Top - 5;
                }
            }
            else
            {
                SendToBack();
                Visible = false;
            }
        }

        /// <summary>
        /// Oculta la grid esclava
        /// </summary>
        private void EventoClick()
        {
            Visible = false;
            Width = Height = 0;
            // DataSource is normally the DataView set in EventoEnFoco, not a DataTable, so this
            // branch and the reset of _actual_fila run only when a table was bound directly.
            DataTable source = DataSource as DataTable;
            if (source != null)
            {
                source.DefaultView.RowFilter = string.Empty;
                _actual_fila = null;
            }

            ClearSelection();
            SendToBack();
        }

        /// <summary>
        /// Pregunta si la grid está visible...
        /// </summary>
        /// <returns></returns>
        private bool EsClaveVisible()
        {
            return Visible;
        }

        #region Eventos

        /// <summary>
        /// Evento que detecta la pulsación de (Esc/Enter) mientras la grid está visible...
        /// Nota: Los KeyUp y KeyDown siguen tratándose.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventoClick(object sender, KeyEventArgs e)
        {
            if (_actual_fila != null)
            {
                Control control = _actual_fila.Maestro;

                // KeyData includes modifiers, so Shift+Enter or Ctrl+Esc does not match here.
                if (e.KeyData == Keys.Return)
                {
                    if (SelectedRows.Count > 0)
                    {
                        DataGridViewRow row = SelectedRows[0];

                        DatosCampoMaestroTabla(control, row);

                        EventoClick();
                    }
                }
                else if (e.KeyData == Keys.Escape)
                {
                    EventoClick();
                }
            }
        }

        /// <summary>
        /// Evento que detecta la pulsación de cualquier tecla que no sea (Esc/Enter) mientras la grid está visible
        /// </summary>
        private void EventoClick(object sender, KeyPressEventArgs e)
        {
            if (_actual_fila != null)
            {
                TextBox master = _actual_fila.Maestro as TextBox;

                // Typing while the grid has focus sends focus back to the text box and resends the
                // character there, with the caret at the end, so typing continues in the master.
                if (master != null && master.Focus())
                {
                    master.SelectionStart = master.Text.Length;
                    string key = e.KeyChar.ToString();
                    if ("+^%~(){}[]".IndexOf(e.KeyChar) >= 0)
                        key = "{" + key + "}";
                    SendKeys.Send(key);
                }
            }
        }

        /// <summary>
        /// Al seleccionar una fila y hacer click, la acción es igual que pulsar enter y rellenar el
        /// control maestro con el valor deseado, además de ocultar la grid, por supuesto.
        /// </summary>
        /// <param name="sender">objeto que invoca el evento</param>
        /// <param name="e">Eventos variados...</param>
        private void EventoClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_actual_fila != null)
            {
                // RowIndex is -1 for a header click; with column headers hidden this is not
                // expected.
                DataGridViewRow row = this.Rows[e.RowIndex];
                ClearSelection();

                row.Selected = true;

                DatosCampoMaestroTabla(_actual_fila.Maestro, row);
            }

            // The grid closes after any cell click, even when no master is active.
            EventoClick();
        }


        /// <summary>
        /// Hacemos scroll, si no tiene el foco, le asignamos el foco a la grid y movemos la posición de la grid con las flechas,
        /// la gracia es ver todos los registros y poder seleccionarlos.
        /// </summary>
        /// <param name="sender">objeto que invoca el evento</param>
        /// <param name="e">Eventos variados...</param>
        private void EventoClick(object sender, ScrollEventArgs e)
        {
            // Scrolling with the mouse wheel or scrollbar moves focus to the grid so the arrow
            // keys keep moving through the rows.
            if (!this.Focused && this.CanFocus)
            {
                this.Focus();
            }
        }

        public bool RefreshData()
        {
            if (_actual_fila != null && _actual_fila.Maestro != null)
            {
                // Reruns the focus-entry path, which copies DataTableSource again and refilters
                // with the current text.
                EventoEnFoco(_actual_fila.Maestro, new EventArgs());
            }
            return true;
        }


        /// <summary>
        /// Función que despoja el interior del DataRow para modificar la propiedad maestro con la asociación de valores deseados.
        /// </summary>
        /// <param name="row"></param>
        private void DatosCampoMaestroTabla(Control control, DataGridViewRow row)
        {
            DataRowView fila = row.DataBoundItem as DataRowView;

            if (fila != null && fila.Row != null)
            {
                DataRow data_row = fila.Row;

                //seleccionamos el valor de la propiedad mediante el control
                string name_control = control.Name;

                if (_filaMaestre.ContainsKey(name_control))
                {
                    Fila data_of_control = _filaMaestre[name_control];

                    // The column is looked up by the name registered with AddMaster, so that
                    // column must exist in the row's table.
                    string value_selected = data_row[data_of_control.Columna_valor].ToString();

                    // Setting Text raises TextChanged, and the grid refilters before it is hidden
                    // by the calling handler.
                    data_of_control.Maestro.Text = value_selected;

                    if (SlaveGridMatch != null)
                    {
                        SlaveGridMatch(this, data_of_control.Maestro, data_row);
                    }
                }
            }
        }

        #endregion

        #region "Eventos del control maestro"

        /// <summary>
        /// Al cambiar el texto del control maestro activo se vuelve a filtrar la grid.
        /// </summary>
        /// <param name="sender">objeto que invoca el evento</param>
        /// <param name="e">Eventos variados...</param>
        private void EventoClick(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            string name = control.Name;

            // Only the master that currently owns the grid refilters; changes to other masters'
            // Text are ignored.
            if (_filaMaestre.ContainsKey(name) && _actual_fila != null && _actual_fila.Maestro == control)
            {
                Fila data_of_control = _filaMaestre[name];

                _actual_fila = data_of_control;

                EventoClick(data_of_control);
            }
        }

        /// <summary>
        /// Al entrar en el control maestro se coloca la grid en su posición, se recargan los datos
        /// y se filtran según el texto del control.
        /// </summary>
        /// <param name="sender">objeto que invoca el evento</param>
        /// <param name="e">Eventos variados...</param>
        private void EventoEnFoco(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            //Buscamos la propiedad y representamos en el AutoGrid la columna o columnas con las que se ha realizado el acoplamiento...
            string name = control.Name;

            if (_filaMaestre.ContainsKey(name))
            {
                Fila data_of_control = _filaMaestre[name];

                _actual_fila = data_of_control;

                #region Parent

                // One grid is shared among masters, possibly on different containers, so it moves
                // into the focused master's Parent to use that master's coordinates.
                if(this.Parent != data_of_control.Maestro.Parent)
                {
                    if (this.Parent != null)
                    {
                        this.Parent.Controls.Remove(this);
                    }

                    data_of_control.Maestro.Parent.Controls.Add(this);
                }

                #endregion

                Top = data_of_control.Posicion.Top;
                Left = data_of_control.Posicion.Left;
                Size = data_of_control.Posicion.Size;

                if (SlaveGridOpen != null)
                {
                    SlaveGridOpen(this, data_of_control.Maestro);
                }

                #region RecargaTabla que nos vino a fastidiar:

                if (DataTableSource != null)
                {
                    // A copy is bound, so filtering and sorting never change DataTableSource and
                    // rows added to it after focus show up only on the next focus.
                    DataTable clone = DataTableSource.Copy();

                    DataSource = clone.DefaultView;
                }

                #endregion

                EventoClick(data_of_control);

                ClearSelection();
                // The first row is preselected so Enter picks the top match without any arrow key.
                SeleccionaPrimeraFila();
            }
        }

        #region Obsoleto

	    private void SeleccionaPrimeraFila()
	    {
	        if (Rows.Count > 0)
	        {
	            Rows[0].Selected = true;
	        }
	    }

        /// <summary>
        /// Gestiona las flechas, Enter y Esc pulsados en el control maestro.
        /// </summary>
        /// <param name="sender">objeto que invoca el evento</param>
        /// <param name="e">Eventos variados...</param>
        private void EventoFocus(object sender, KeyEventArgs e)
        {
            Control control = sender as Control;

            if (e.KeyData == Keys.Up)
            {
                if (this.CanFocus)
                {
                    this.Focus();
                }

                // The arrow key is passed on to the grid's own handling so the selection moves one
                // row, even though focus moves to the grid as well.
                OnKeyDown(e);
            }
            else if (e.KeyData == Keys.Down)
            {
                if (!this.Focused && this.CanFocus)
                {
                    this.Focus();
                }

                OnKeyDown(e);
            }
            else if (e.KeyData == Keys.Return)
            {
                // Enter only chooses a row while the grid is visible; otherwise the key reaches
                // the master unchanged.
                if (SelectedRows.Count > 0 && EsClaveVisible())
                {
                    DataGridViewRow row = SelectedRows[0];

                    if (control == this)
                    {
                        // If the grid itself is the sender, the value is written to the active
                        // master rather than to the grid.
                        control = _actual_fila.Maestro;
                    }

                    DatosCampoMaestroTabla(control, row);

                    EventoClick();
                }
            }
            else if (e.KeyData == Keys.Escape)
            {
                if (control != null)
                {
                    EventoClick();
                }
            }
        }

        /// <summary>
        /// Al perder el foco de la selección se oculta la grid, el formulario que la contiene...
        /// </summary>
        /// <param name="sender">Control que provoca la llamada del evento</param>
        /// <param name="e">Eventos variados...</param>
        private void EventoMaestroEsclavo(object sender, EventArgs e)
        {
            // Hides when focus has gone anywhere except the grid; if focus moved into the grid,
            // for example by an arrow key, the grid stays open.
            if (!Focused || (_actual_fila != null && _actual_fila.Maestro.Focused))
            {
                _actual_fila = null;
                EventoClick();
            }
        }

	    #endregion

        /// <summary>
        /// Registration data for one master: the control, the rectangle where the grid drops down,
        /// and the column whose value is copied into the control.
        /// </summary>
        private sealed class Fila
        {
            public Control Maestro;
            public Rectangle Posicion;
            public string Columna_valor;
        }

        #endregion

        #endregion
    }
}
