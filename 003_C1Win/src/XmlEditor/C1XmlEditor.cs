namespace C1.Win.XmlEditor
{
	public class C1XmlEditor : System.Windows.Forms.UserControl { }
	public class Selection { }
	public class Range { }
	public class C1TextRange { }
	public class C1TextPointer { }
}
namespace C1.Win.XmlEditor.Internal
{
	internal class EditorXmlDocument { }
	internal class XHTMLTableHelper { }
	internal class ColorPickerForm : System.Windows.Forms.Form { }
	internal class FormattingForm : System.Windows.Forms.Form { }
}
namespace C1.Win.XmlEditor.UICustomization
{
	public class Table { }
	public class TableCell { }
	public class TableColumn { }
}
