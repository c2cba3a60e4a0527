/*
 * Lists seven caption kinds, from Nothing through search, error and GeogCoords.
 */
namespace QUADG
{
    public enum ThumbCaptionType
    {
        Nothing, ReadyForSearch, Searched, Set, TransformError, GeoTiffError, GeogCoords
    }
}
