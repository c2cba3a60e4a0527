/*
 * Chooses between exactly two output kinds, named gcp and warped.
 */
namespace QUADG
{
    public enum OutputType { gcp, warped }
}
