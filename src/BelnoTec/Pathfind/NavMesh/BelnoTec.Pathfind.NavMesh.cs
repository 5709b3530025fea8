/*
 * Declares an actor interface that returns a float multiplier for each Grounds material.
 */
namespace BelnoTec.Pathfind.NavMesh
{
    public interface IPathfindActor
    {
        float getMaterialWeightMul(Grounds material);
    }
}
