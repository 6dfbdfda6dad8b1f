/*
 * Chooses compact or indented layout for JSON text output.
 */
namespace SimpleJSON
{
    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
