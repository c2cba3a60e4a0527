/*
 * Lists the four SRStype values a PropertySuite can carry.
 */
namespace QUADG
{
    public enum SRStype { utm, poly, userSRS, webmerc }
}
