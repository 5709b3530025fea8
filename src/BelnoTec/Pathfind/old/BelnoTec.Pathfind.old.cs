/*
 * Declares the pathfinder's heuristic choices, numbered from 1, and a debug callback that takes
 * both cells, a node type and two costs. It also declares node types, each a separate power of
 * two.
 */
namespace BelnoTec.Pathfind.old
{
    public enum HeuristicFormula
    {
        Manhattan = 1,
        MaxDXDY,
        DiagonalShortCut,
        Euclidean,
        EuclideanNoSQR,
        Custom1
    }

    public delegate void PathFinderDebugHandler(int fromX, int fromY, int x, int y, PathFinderNodeType type, int totalCost, int cost);

    public enum PathFinderNodeType
    {
        Start = 1,
        End = 2,
        Open = 4,
        Close = 8,
        Current = 16,
        Path = 32
    }
}
