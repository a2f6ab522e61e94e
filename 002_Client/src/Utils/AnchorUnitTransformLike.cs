/*
 * Pairs an anchor TransformLike with a unit TransformLike in one struct.
 */
namespace Utils
{
    public struct AnchorUnitTransformLike
    {
        public TransformLike AnchorTransform;
        public TransformLike UnitTransform;
    }
}
