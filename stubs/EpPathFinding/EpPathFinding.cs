// Stand-in for EpPathFinding.cs: A* (Dijkstra without heuristic) on a grid; diagonals may cut a corner.
using System;
using System.Collections.Generic;

namespace EpPathFinding.cs {
    public enum HeuristicMode { EUCLIDEAN, MANHATTAN, CHEBYSHEV }

    public struct Coord {
        public int x, y;
        public Coord(int x, int y) {
            this.x = x;
            this.y = y;
        }
    }

    public class StaticGrid {
        bool[,] _free;

        public StaticGrid(int width, int height, bool[][] matrix) {
            _free = new bool[width, height];
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) _free[x, y] = matrix == null || matrix[x][y];
            }
        }

        public bool IsWalkableAt(int x, int y) {
            return x >= 0 && y >= 0 && x < _free.GetLength(0) && y < _free.GetLength(1) && _free[x, y];
        }
        public void SetWalkableAt(int x, int y, bool walkable) { _free[x, y] = walkable; }
    }

    public class JumpPointParam {
        internal StaticGrid g;
        internal bool diag, cut;
        internal HeuristicMode? h;
        internal Coord start, end;

        public JumpPointParam(StaticGrid grid, bool allowDiagonal, bool crossCorner, bool useHeuristic, HeuristicMode mode) {
            g = grid;
            diag = allowDiagonal;
            cut = crossCorner;
            h = useHeuristic ? mode : (HeuristicMode?)null;
        }
        public void Reset(Coord start, Coord end, StaticGrid grid) {
            this.start = start;
            this.end = end;
            g = grid ?? g;
        }
    }

    public static class JumpPointFinder {
        // Start, turns, end; empty if unreachable.
        public static List<Coord> FindPath(JumpPointParam p) {
            var cost = new Dictionary<Coord, float> { { p.start, 0 } };
            var from = new Dictionary<Coord, Coord>();
            var open = new List<Coord> { p.start };
            Func<Coord, float> f = c => {
                int x = Math.Abs(c.x - p.end.x), y = Math.Abs(c.y - p.end.y);
                return cost[c] + (p.h == null ? 0 : p.h == HeuristicMode.MANHATTAN ? x + y
                    : p.h == HeuristicMode.CHEBYSHEV ? Math.Max(x, y) : (float)Math.Sqrt(x * x + y * y));
            };
            while (open.Count > 0) {
                Coord c = open[0];
                foreach (var o in open) if (f(o) < f(c)) c = o;
                if (c.Equals(p.end)) break;
                open.Remove(c);
                for (int x = -1; x <= 1; x++) {
                    for (int y = -1; y <= 1; y++) {
                        bool a = p.g.IsWalkableAt(c.x + x, c.y), b = p.g.IsWalkableAt(c.x, c.y + y), d = x != 0 && y != 0;
                        var n = new Coord(c.x + x, c.y + y);
                        float nc = cost[c] + (d ? 1.4142f : 1), old;
                        if (!p.g.IsWalkableAt(n.x, n.y) || d && !(p.diag && (p.cut ? a || b : a && b)) || cost.TryGetValue(n, out old) && old <= nc) continue;
                        open.Add(n);
                        cost[n] = nc;
                        from[n] = c;
                    }
                }
            }
            var path = new List<Coord>();
            for (var c = p.end; open.Count > 0; c = from[c]) {
                int k = path.Count;
                if (k < 2 || !Dir(c, path[k - 1]).Equals(Dir(path[k - 1], path[k - 2]))) path.Add(c);
                else path[k - 1] = c;
                if (c.Equals(p.start)) break;
            }
            path.Reverse();
            return path;
        }

        public static List<Coord> GetFullPath(List<Coord> points) {
            var full = new List<Coord>();
            foreach (var c in points) {
                if (full.Count == 0) full.Add(c);
                for (var l = full[full.Count - 1]; !l.Equals(c); full.Add(l))
                    l = new Coord(l.x + Math.Sign(c.x - l.x), l.y + Math.Sign(c.y - l.y));
            }
            return full;
        }

        static Coord Dir(Coord a, Coord b) { return new Coord(Math.Sign(b.x - a.x), Math.Sign(b.y - a.y)); }
    }
}
