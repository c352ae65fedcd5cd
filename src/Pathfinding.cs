/*
 * Finds routes on a grid of PathfindingCell copied from a template. Init copies the template. Each
 * search then cuts a window around the start and goal into Cells with local indexes, fills Steps
 * by repeated relaxation from the start, and HighlightPath walks back from the goal along the
 * lowest Steps to build Route. Movements holds the neighbour offsets in priority order, and that
 * order decides ties in the walk back. Searches log an error and fail until Init has received a
 * grid with at least one cell on each axis.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Pathfinding
{
    /// <summary>
    /// Holds the copied template grid; Cells and Size describe only the window of the latest
    /// search.
    /// </summary>
    public Vector2Int TempleteSize { get; protected set; }
    public PathfindingCell[,] TempleteCells { get; protected set; }

    public Vector2Int Size { get; protected set; }
    public List<Vector2> Movements { get; protected set; }
    public PathfindingCell[,] Cells { get; protected set; }
    /// <summary>
    /// Runs from start to goal after a search and is rebuilt by every call to InitCells.
    /// </summary>
    public List<PathfindingCell> Route { get; protected set; }

    
    protected bool _isInit;

    /// <summary>
    /// Window indexes of the start and goal, or -1 when they were not found in the window.
    /// </summary>
    protected Vector2Int _startCellPos = new Vector2Int(-1, -1);
    protected Vector2Int _goalCellPos = new Vector2Int(-1, -1);

    // メソッド　Method

    protected Pathfinding()
    {
        InitMovements();
        SetMovingPriorities(Direction.N, Direction.S, Direction.W, Direction.E);
    }
    public static Pathfinding Create()
    {
        return new Pathfinding();
    }
    public Pathfinding Init(PathfindingCell[,] templeteCells)
    {	
        InitTempleteCells(templeteCells);
        // _isInit becomes true only when both template dimensions are positive. A later Init with
        // an empty grid does not reset it.
        if (TempleteSize.x > 0)
        {
            if (TempleteSize.y > 0)
            {
                _isInit = true;
            }
        }
        return this;
    }
    #region Movements
    public void InitMovements()
    {
        Movements = new List<Vector2>
        {
            new Vector2(0f, -1f),
            new Vector2(1f, 0f),
            new Vector2(0f, 1f),
            new Vector2(-1f, 0f)
        };
    }
    /// <summary>
    /// Puts the given directions in front of Movements and drops later duplicates. If the first
    /// direction is E or W, the N/S entries are moved ahead of the E/W ones; otherwise E/W come
    /// first. For the constructor's N,S,W,E the order becomes W,E,N,S, and after inserting at
    /// indexes 0 to 3, Distinct leaves [(-1,0),(1,0),(0,-1),(0,1)]. Directions that are not passed
    /// keep their earlier relative order behind these.
    /// </summary>
    public Pathfinding SetMovingPriorities(params Direction[] directions)
    {
        if (directions[0] == Direction.E || directions[0] == Direction.W)
        {
            directions = directions.Where(d => d == Direction.N || d == Direction.S).Concat(directions.Where(d => d == Direction.E || d == Direction.W)).ToArray();
        }
        else
        {
            directions = directions.Where(d => d == Direction.E || d == Direction.W).Concat(directions.Where(d => d == Direction.N || d == Direction.S)).ToArray();
        }
        for (var i = 0; i < directions.Length; i++)
        {
            switch (directions[i])
            {
                case Direction.N:
                    Movements.Insert(i, new Vector2(0f, -1f));
                    break;
                case Direction.E:
                    Movements.Insert(i, new Vector2(1f, 0f));
                    break;
                case Direction.W:
                    Movements.Insert(i, new Vector2(-1f, 0f));
                    break;
                case Direction.S:
                    Movements.Insert(i, new Vector2(0f, 1f));
                    break;
                default:
                    break;
            }
        }
        Movements = Movements.Distinct().ToList();
        return this;
    }
    #endregion
    /// <summary>
    /// Each template cell is rebuilt with PathfindingCell.Create from its position, wall flag and
    /// tag.
    /// </summary>
    protected void InitTempleteCells(PathfindingCell[,] cells = null)
    {
        TempleteSize = new Vector2Int(cells.GetLength(0), cells.GetLength(1));
        TempleteCells = new PathfindingCell[TempleteSize.x, TempleteSize.y];
        for (var x = 0; x < TempleteSize.x; x++)
        {
            for (var y = 0; y < TempleteSize.y; y++)
            {
                var isWall = (cells != null && x < cells.GetLength(0) && y < cells.GetLength(1)) ? cells[x, y].IsWall : false;
                var cell = PathfindingCell.Create(x, y, isWall, cells[x, y].Tag);
                TempleteCells[x, y] = cell;
            }
        }
    }
    protected bool InitCells(Vector2Int startCellPos, Vector2Int goalCellPos)
    {
        Route = new List<PathfindingCell>();
        _startCellPos = new Vector2Int(-1,-1);
        _goalCellPos = new Vector2Int(-1, -1);

        // The window is the start/goal bounding box grown by one cell on each side and clamped to
        // the grid. On x it is then stretched to whichever edge is nearer. Example: width 10,
        // start x 2, goal x 4 gives 1..5, and since 1 <= 10-5 the window becomes 0..5 with Size.x
        // 6. The y range is not stretched.
        var min = new Vector2Int(Mathf.Min(startCellPos.x, goalCellPos.x), Mathf.Min(startCellPos.y, goalCellPos.y));
        var max = new Vector2Int(Mathf.Max(startCellPos.x, goalCellPos.x), Mathf.Max(startCellPos.y, goalCellPos.y));
        min.x = Mathf.Max(min.x - 1, 0);
        min.y = Mathf.Max(min.y - 1, 0);
        max.x = Mathf.Min(max.x + 1, TempleteSize.x - 1);
        max.y = Mathf.Min(max.y + 1, TempleteSize.y - 1);
        if (min.x <= TempleteSize.x - max.x)
        {
            min.x = 0;
        }
        else
        {
            max.x = TempleteSize.x - 1;
        }
        Size = new Vector2Int(max.x - min.x + 1, max.y - min.y + 1);
        Cells = new PathfindingCell[Size.x, Size.y];
        for (var x = 0; x < Size.x; x++)
        {
            for (var y = 0; y < Size.y; y++)
            {
                // Window index x,y maps to template position min+x,min+y. Cells keep template
                // coordinates, while _startCellPos and _goalCellPos hold window indexes.
                var cellPos = new Vector2Int(min.x + x, min.y + y);
                var origin = TempleteCells[cellPos.x, cellPos.y];
                var isWall = (TempleteCells != null && cellPos.x < TempleteCells.GetLength(0) && cellPos.y < TempleteCells.GetLength(1)) ? TempleteCells[cellPos.x, cellPos.y].IsWall : false;
                var cell = PathfindingCell.Create(cellPos.x, cellPos.y, isWall, origin.Tag);
                Cells[x, y] = cell;

                // Start is checked first, so when start and goal coincide the cell is marked Start
                // and no goal index is set.
                if (startCellPos.Equals(cellPos))
                {
                    Cells[x, y].ContentCode = PathfindingContent.Start;
                    _startCellPos = new Vector2Int(x, y);
                }
                else if (goalCellPos.Equals(cellPos))
                {
                    if (!Cells[x, y].IsWall)
                    {
                        Cells[x, y].ContentCode = PathfindingContent.Goal;
                        _goalCellPos = new Vector2Int(x, y);
                    }
                    else
                    {
                        // A goal on a wall ends the setup with false, and the cells after it are
                        // not created.
                        return false;
                    }

                }
            }
        }
        return true;
    }
    /// <summary>
    /// Builds an L-shaped route, moving along x first and then along y, with no wall checks.
    /// </summary>
    public bool StartFindingLight(Vector2Int startCellPos, Vector2Int goalCellPos)
    {
        if (!_isInit)
        {
            Debug.LogError("Pathfinding: 初期化が行われていません。Init関数を実行してください。");
            return false;
        }
        if (!InitCells(startCellPos, goalCellPos))
        {
            return false;
        }
        var x = _startCellPos.x;
        var y = _startCellPos.y;
        var steps = 0;
        // The lambda ignores its arguments. It marks the cell at the captured x and y and records
        // the running step count.
        System.Action<int, int> movingPath = (int setX, int setY) =>
        {
            var cell = Cells[x, y];
            cell.Steps = steps;
            cell.IsPath = true;
            Route.Add(cell);
        };
        // The x pass stops before the goal column and the y pass includes the goal row, so the
        // route ends on the goal. Example: start (0,0) and goal (2,1) give (0,0),(1,0),(2,0),(2,1)
        // with Steps 0 to 3.
        if (_startCellPos.x <= _goalCellPos.x)
        {
            while (x < _goalCellPos.x)
            {
                movingPath(x, y);
                x++;
                steps++;
            }
        }
        else
        {
            while (_goalCellPos.x < x)
            {
                movingPath(x, y);
                x--;
                steps++;
            }
        }
        if (_startCellPos.y <= _goalCellPos.y)
        {
            while (y <= _goalCellPos.y)
            {
                movingPath(x, y);
                y++;
                steps++;
            }
        }
        else
        {
            while (_goalCellPos.y <= y)
            {
                movingPath(x, y);
                y--;
                steps++;
            }
        }
        return true;
    }
    public bool StartFinding(Vector2Int startCellPos, Vector2Int goalCellPos)
    {
        if (!_isInit)
        {
            Debug.LogError("Pathfinding: 初期化が行われていません。Init関数を実行してください。");
            return false;
        }
        if (!InitCells(startCellPos, goalCellPos))
        {
            return false;
        }
        var x = _startCellPos.x; var y = _startCellPos.y;
        // A value of -1 means the start position matched no window cell.
        if (x == -1 || y == -1)
        {
            return false;
        }
        Cells[x, y].Steps = 0;
        // Repeats full sweeps of the window until a sweep lowers nothing. In each sweep, every
        // open cell offers each open neighbour a count one above its own, and a neighbour is
        // lowered only when its Steps exceed that count.
        while (true)
        {
            var moved = false;
            for (var i = 0; i < Size.x; i++)
            {
                for (var j = 0; j < Size.y; j++)
                {
                    if (CellOpen(i, j))
                    {
                        var steps = Cells[i, j].Steps;
                        foreach (var move in ValidMoves(i, j))
                        {
                            var x1 = (int)move.x;
                            var y1 = (int)move.y;
                            var newSteps = steps + 1;
                            if (Cells[x1, y1].Steps > newSteps)
                            {
                                Cells[x1, y1].Steps = newSteps;
                                moved = true;
                            }
                        }
                    }
                }

            }
            if (!moved)
            {
                break;
            }
        }
        HighlightPath();
        // Success needs the route to run from the requested start to the requested goal. The check
        // uses template coordinates because the cells were created with them.
        if (Route.Count > 0 && Route[0].x == startCellPos.x && Route[0].y == startCellPos.y && 
            Route[Route.Count-1].x == goalCellPos.x && Route[Route.Count - 1].y == goalCellPos.y)
        {
            return true;
        }
        return	false;
    }
    /// <summary>
    /// Bounds are those of the current window, Size, not those of the template.
    /// </summary>
    private bool ValidCoordinates(int x, int y)
    {
        if (x < 0)
        {
            return false;
        }
        if (y < 0)
        {
            return false;
        }
        if (x > Size.x - 1)
        {
            return false;
        }
        if (y > Size.y - 1)
        {
            return false;
        }
        return true;
    }        
    private bool CellOpen(int x, int y)
    {
        if (Cells[x, y].ContentCode == PathfindingContent.Wall)
        {	
            return false;
        }
        return true;
    }
    /// <summary>
    /// Walks back from the goal, each time stepping to the valid neighbour with the lowest Steps.
    /// It stops at the Start cell or when no neighbour is open, then reverses the route so it runs
    /// from start to goal.
    /// </summary>
    private void HighlightPath()
    {
        var x = _goalCellPos.x; var y = _goalCellPos.y;
        if (x == -1 && y == -1)
        {
            return;
        }
        Cells[x, y].IsPath = true;
        Route.Add(Cells[x, y]);
        while (true)
        {
            var minMove = new Vector2();
            // STEPS_NONE stands for "no neighbour found"; when no valid move exists the walk stops.
            int steps = PathfindingCell.STEPS_NONE;
            foreach (var move in ValidMoves(x, y))
            {
                var c = Cells[(int)move.x, (int)move.y].Steps;
                // Strict less-than keeps the first neighbour among equal counts, so the Movements
                // order breaks ties.
                if (c < steps)
                {
                    steps = c;
                    minMove.x = move.x;
                    minMove.y = move.y;
                }
            }
            if (steps != PathfindingCell.STEPS_NONE)
            {
                Cells[(int)minMove.x, (int)minMove.y].IsPath = true;
                x = (int)minMove.x;
                y = (int)minMove.y;
                Route.Add(Cells[x, y]);
            }
            else
            {
                Cells[(int)minMove.x, (int)minMove.y].IsPath = false;
                break;
            }
            if (Cells[x, y].ContentCode == PathfindingContent.Start)
            {
                Cells[x, y].IsPath = true;
                Route.Add(Cells[x, y]);
                break;
            }
        }
        Route.Reverse();
    }
    /// <summary>
    /// Returns the window coordinates of in-bounds open neighbours, listed in Movements order.
    /// </summary>
    private List<Vector2> ValidMoves(int x, int y)
    {
        var validMoves = new List<Vector2>();
        foreach (var move in Movements)
        {
            var x1 = (int)(x + move.x);
            var y1 = (int)(y + move.y);
            if (ValidCoordinates(x1, y1))
            {
                var open = CellOpen(x1, y1);
                if (open)
                {
                    validMoves.Add(new Vector2(x1, y1));
                }
            }
        }
        return validMoves;
    }
}
