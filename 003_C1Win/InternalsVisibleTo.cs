// Build file: lets the tests (tests/XmlEditor.Tests) reach the editor's internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("XmlEditor.Tests")]
