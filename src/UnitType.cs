/*
 * Lists the three units offered: pixels, inches and mm.
 */
namespace QUADG
{
    public enum UnitType { pixels, inches, mm }
}
