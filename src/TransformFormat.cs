/*
 * Lists the transform formats: XML, CSV, or None when none applies.
 */
namespace QUADG
{
    public enum TransformFormat { XML, CSV, None }
}
