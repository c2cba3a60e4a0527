/*
 * Lists the compression choices a caller can pick, including NONE.
 */
namespace QUADG
{
    public enum Compression { LZW, DEFLATE, JPEG, NONE };
}
