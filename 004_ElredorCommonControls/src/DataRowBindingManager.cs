/*
 * Binds named control properties, accessed by reflection, to columns of DataRow objects in both
 * directions. The constructor hooks Validating on every leaf control under the container. When a
 * bound control validates, its property value is written to the row, the row's changes are
 * accepted, and BindingValueChanged is raised. Accepting changes makes the table raise RowChanged
 * with Commit, and OnChanged then pushes the row's values back into every control bound to that
 * row. Two maps, control to entry and row to entries, are updated together by Bind and
 * RemoveBinding.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Data;

namespace Elredor.Common.Controls
{
    public class DataRowBindingManager
    {
        #region Events

        public event EventHandler<DataRowBindingManagerArgs> BindingValueChanged;

        #endregion

        #region Manager class
        /// <summary>
        /// One binding: the control, the name of its property, the row, and the column.
        /// </summary>
        private sealed class BindingEntry
        {
            public string propertyName;
            public DataRow dataRow;
            public string columnName;
            public Control boundControl;

            public BindingEntry(Control control, DataRow data, string column, string control_property)
            {
                this.dataRow = data;
                this.boundControl = control;
                this.columnName = column;
                this.propertyName = control_property;
            }
        }
        #endregion

        #region Attributes Properties

        /// <summary>
        /// Holds at most one binding per control; AddBinding replaces an existing one.
        /// </summary>
        private Dictionary<Control, BindingEntry> Bindings;
        /// <summary>
        /// Lets a committed row refresh all controls bound to it in one pass.
        /// </summary>
        private Dictionary<DataRow, List<BindingEntry>> data2bindings;

        #endregion

        #region Construction and Initializing Methods
        /// <summary>
        /// Only controls already inside the container at construction get the Validating hook.
        /// </summary>
        public DataRowBindingManager(Control container)
        {
            this.Bindings = new Dictionary<Control, BindingEntry>();
            this.data2bindings = new Dictionary<DataRow, List<BindingEntry>>();

            this.AttachBinderFromControl(container);
        }

        #endregion

        #region Methods
        /// <summary>
        /// Any existing binding for the control is removed first, then Bind copies the current row
        /// value into the control at once.
        /// </summary>
        public bool AddBinding(Control target_control, string control_property, DataRow data, string column)
        {
            bool ret = false;
            if (this.Bindings.ContainsKey(target_control))
            {
                 this.RemoveBinding(target_control);
            }
            ret = this.Bind(target_control, control_property, data, column);
            return ret;
        }

        /// <summary>
        /// Empties both maps only. Validating and RowChanged handlers stay attached, but with no
        /// entries their lookups find nothing and they do nothing.
        /// </summary>
        public bool RemoveAll()
        {
            this.Bindings.Clear();
            this.data2bindings.Clear();
            return true;
        }

        /// <summary>
        /// Writes to the row without reading the control. A null value is stored as DBNull.Value,
        /// and an attached row then refreshes its bound controls through the Commit event. Unbound
        /// controls are ignored.
        /// </summary>
        public void SetBindingValue(Control target_control, object value)
        {
            if (this.Bindings.ContainsKey(target_control))
            {
                BindingEntry binding = this.Bindings[target_control];
                this.SetData(target_control, binding.dataRow, binding.columnName, value);
            }
        }

        /// <summary>
        /// The bound control, not this manager, is passed as sender.
        /// </summary>
        public virtual void OnBindingValueChanged(Control target_control, DataRowBindingManagerArgs e)
        {
            EventHandler<DataRowBindingManagerArgs> handler = this.BindingValueChanged;
            if (handler != null)
            {
                handler(target_control, e);
            }
        }

        /// <summary>
        /// Returns the raw column value, which can be DBNull.Value, or null for a control with no
        /// binding.
        /// </summary>
        public object GetBindingValue(Control target_control)
        {
            object ret = null;
            if (this.Bindings.ContainsKey(target_control))
            {
                BindingEntry binding = this.Bindings[target_control];
                ret = binding.dataRow[binding.columnName];
            }
            return ret;
        }

        public bool ExistsBinding(Control control)
        {
            return this.Bindings.ContainsKey(control);
        }

        /// <summary>
        /// Entries to drop are collected first because removing from a List inside its own foreach
        /// throws InvalidOperationException. The row key stays in data2bindings even when its list
        /// becomes empty.
        /// </summary>
        public bool RemoveBinding(Control control)
        {
            bool ret = false;
            if (this.Bindings.ContainsKey(control))
            {
                BindingEntry tmp_binding = this.Bindings[control];
                DataRow tmp_data = tmp_binding.dataRow;
                if (this.data2bindings.ContainsKey(tmp_data))
                {
                    List<BindingEntry> tmp_binding_List = this.data2bindings[tmp_data];
                    List<BindingEntry> list_remove = new List<BindingEntry>();
                    foreach (BindingEntry obj in tmp_binding_List)
                    {
                        if (obj.boundControl == control)
                        {
                            list_remove.Add(obj);
                        }
                    }
                    foreach (BindingEntry obj in list_remove)
                    {
                        tmp_binding_List.Remove(obj);
                    }
                }
                this.Bindings.Remove(control);
            }
            return ret;
        }

        private void OnBindingValueChanged_tmp(Control target_control, DataRow data, string column, object old_value, object value)
        {
            DataRowBindingManagerArgs e = new DataRowBindingManagerArgs(data, column, old_value, value);
            this.OnBindingValueChanged(target_control, e);
        }

        /// <summary>
        /// Controls that have children are searched instead of hooked, so only controls without
        /// child controls get the Validating handler.
        /// </summary>
        private void AttachBinderFromControl(Control container)
        {
            foreach (Control control in container.Controls)
            {
                if (control.Controls.Count > 0)
                {
                    this.AttachBinderFromControl(control);
                }
                else
                {
                    control.Validating += new System.ComponentModel.CancelEventHandler(OnValidate);
                }
            }
        }

        /// <summary>
        /// The row's entry list is created on its first binding. RowChanged is hooked on the row's
        /// table, so commits of any row in that table reach OnChanged, which filters them by
        /// data2bindings.
        /// </summary>
        private bool Bind(Control control, string control_property, DataRow data, string column)
        {
            
            bool ret = false;
            if (!Bindings.ContainsKey(control))
            {
                List<BindingEntry> tmp_list;
                if (!data2bindings.ContainsKey(data))
                {
                    tmp_list = new List<BindingEntry>();
                    data2bindings.Add(data, tmp_list);
                }
                else
                {
                    tmp_list = data2bindings[data];
                }
                BindingEntry binding = new BindingEntry(control, data, column, control_property);
                tmp_list.Add(binding);

                data.Table.RowChanged += new DataRowChangeEventHandler(OnChanged);

                Bindings.Add(control, binding);
                SetControl(binding);
                ret = true;
            }
            return ret;
        }
        
        /// <summary>
        /// The property is looked up by name on the control's runtime type. When that property is
        /// missing or the column holds DBNull, the text is reset instead. PropertyInfo.SetValue
        /// does not convert types, so the column value must already fit the property's type; an int
        /// column bound to a string Text property throws ArgumentException.
        /// </summary>
        private void SetControl(BindingEntry binding)
        {
            Control control = binding.boundControl;
            object val = binding.dataRow[binding.columnName];

            PropertyInfo control_prop = control.GetType().GetProperty(binding.propertyName);

            if (control_prop != null && val != System.DBNull.Value)
            {
                control_prop.SetValue(control, val, null);
            }
            else
            {
                control.ResetText();
            }
        }
        
        /// <summary>
        /// Called after a commit; refreshes every control bound to the row, not only the one that
        /// changed.
        /// </summary>
        private void SetDataFromDataRowNotifyBinding(DataRow row)
        {
            if (data2bindings.ContainsKey(row))
            {
                List<BindingEntry> bind_list = data2bindings[row];
                foreach (BindingEntry bindings in bind_list)
                {
                    SetControl(bindings);
                }
            }
        }

        /// <summary>
        /// If the named property does not exist on the control, nothing is written to the row.
        /// </summary>
        private void SetDataControlNotifyBinding(Control control)
        {
            if (Bindings.ContainsKey(control))
            {
                BindingEntry binding = Bindings[control];
                PropertyInfo control_prop = control.GetType().GetProperty(binding.propertyName);

                if (control_prop != null)
                {
                    object val = control_prop.GetValue(control, null);
                    this.SetData(control, binding.dataRow, binding.columnName, val);
                }
            }
        }

        /// <summary>
        /// old_value is read before the write so the event can carry both values. A null value is
        /// stored as DBNull.Value. AcceptChanges is skipped for detached and deleted rows, and such
        /// rows raise no Commit, so their bound controls are not refreshed.
        /// </summary>
        private bool SetData(Control target_control, DataRow row, string column, object value) 
        {
            object old_value = row[column];
            bool ret = true;
            
            if (value != null)
            {
                row[column] = value;
            }
            else
            {
                row[column] = System.DBNull.Value;
            }
            

            if (ret)
            {
                if (row.RowState != DataRowState.Detached && row.RowState != DataRowState.Deleted)
                {
                    row.AcceptChanges();
                }

                if (old_value != value)
                {
                    this.OnBindingValueChanged_tmp(target_control, row, column, old_value, value);
                }
            }

            return ret;
        }
        #endregion

        #region Event Handling Methods

        /// <summary>
        /// Validating fires as focus leaves the control; the value is pushed to the row, and
        /// validation is never cancelled.
        /// </summary>
        private void OnValidate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.SetDataControlNotifyBinding(((Control)sender));
        }

        /// <summary>
        /// Only Commit actions on rows still attached to a table refresh controls, so edits that
        /// are not yet accepted leave the controls unchanged.
        /// </summary>
        private void OnChanged(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action == DataRowAction.Commit && e.Row != null && e.Row.RowState != DataRowState.Detached)
            {
                this.SetDataFromDataRowNotifyBinding(e.Row);
            }
        }
        #endregion
    }
    #region Binding Manager Classes
    /// <summary>
    /// Carries the row, the column name (in Colum), and the values before and after a write made
    /// through the manager.
    /// </summary>
    public class DataRowBindingManagerArgs : EventArgs
    {
        public DataRow Data;
        public string Colum;
        public object OldValue;
        public object NewValue;

        public DataRowBindingManagerArgs(DataRow data, string column, object old_value, object new_value)
        {
            this.Data = data;
            this.Colum = column;
            this.OldValue = old_value;
            this.NewValue = new_value;
        }
    }
    #endregion
}
