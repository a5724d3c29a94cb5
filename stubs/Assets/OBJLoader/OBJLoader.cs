// Stand-in for the runtime OBJ importer asset: parses Wavefront OBJ text (v, vt, vn, f, o, g) into a GameObject with one mesh child per group.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Dummiesman;
using UnityEngine;

public static class OBJLoader
{
    public static GameObject LoadOBJFile(string path) =>
        LoadOBJFile(Path.GetFileNameWithoutExtension(path), File.ReadAllLines(path));

    public static GameObject LoadOBJFile(string name, string[] lines)
    {
        var root = new GameObject(name);
        foreach (ObjParser.Group group in ObjParser.Parse(lines))
        {
            var child = new GameObject(group.Name);
            child.transform.SetParent(root.transform, false);
            child.AddComponent<MeshFilter>().mesh = group.BuildMesh();
            // The renderer gets no material because this stub skips mtllib and usemtl lines,
            // whereas the importer asset reads the .mtl file and assigns its materials.
            child.AddComponent<MeshRenderer>();
        }
        return root;
    }
}

namespace Dummiesman
{
    // OBJ is right-handed and Unity left-handed: x is mirrored and triangle winding reversed, as importers do.
    internal static class ObjParser
    {
        internal class Group
        {
            public string Name;
            public readonly List<Vector3> Vertices = new List<Vector3>(), Normals = new List<Vector3>();
            public readonly List<Vector2> Uvs = new List<Vector2>();
            public readonly List<int> Triangles = new List<int>();
            public readonly Dictionary<string, int> Corners = new Dictionary<string, int>();
            public bool HasNormals;

            public Mesh BuildMesh()
            {
                var mesh = new Mesh { name = Name };
                mesh.vertices = Vertices.ToArray();
                mesh.uv = Uvs.ToArray();
                mesh.triangles = Triangles.ToArray();
                if (HasNormals) mesh.normals = Normals.ToArray(); else mesh.RecalculateNormals();
                mesh.RecalculateBounds();
                return mesh;
            }
        }

        static float F(string s) => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);

        // OBJ indices are 1-based; negative ones count back from the end of the list read so far.
        static int Index(string s, int count) { int k = int.Parse(s, CultureInfo.InvariantCulture); return k < 0 ? count + k : k - 1; }

        public static List<Group> Parse(string[] lines)
        {
            var positions = new List<Vector3>();
            var normals = new List<Vector3>();
            var uvs = new List<Vector2>();
            var groups = new List<Group>();
            Group current = null;
            string pendingName = "default";

            foreach (string raw in lines)
            {
                string[] p = raw.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 0 || p[0].StartsWith("#")) continue;
                switch (p[0])
                {
                    case "v": positions.Add(new Vector3(-F(p[1]), F(p[2]), F(p[3]))); break;
                    case "vn": normals.Add(new Vector3(-F(p[1]), F(p[2]), F(p[3]))); break;
                    case "vt": uvs.Add(new Vector2(F(p[1]), p.Length > 2 ? F(p[2]) : 0)); break;
                    case "o":
                    case "g":
                        pendingName = p.Length > 1 ? string.Join(" ", p, 1, p.Length - 1) : "default";
                        current = null;
                        break;
                    case "f":
                        if (current == null) { current = new Group { Name = pendingName }; groups.Add(current); }
                        var corners = new int[p.Length - 1];
                        for (int k = 1; k < p.Length; k++) corners[k - 1] = Corner(current, p[k], positions, uvs, normals);
                        for (int k = 1; k + 1 < corners.Length; k++)
                        {
                            current.Triangles.Add(corners[0]);
                            current.Triangles.Add(corners[k + 1]);
                            current.Triangles.Add(corners[k]);
                        }
                        break;
                }
            }
            return groups;
        }

        // One mesh vertex per distinct v/vt/vn combination within a group.
        static int Corner(Group g, string spec, List<Vector3> positions, List<Vector2> uvs, List<Vector3> normals)
        {
            string[] parts = spec.Split('/');
            int v = Index(parts[0], positions.Count);
            int t = parts.Length > 1 && parts[1] != "" ? Index(parts[1], uvs.Count) : -1;
            int n = parts.Length > 2 && parts[2] != "" ? Index(parts[2], normals.Count) : -1;
            string key = v + "/" + t + "/" + n;
            if (g.Corners.TryGetValue(key, out int index)) return index;
            g.Vertices.Add(positions[v]);
            g.Uvs.Add(t >= 0 ? uvs[t] : new Vector2(0, 0));
            g.Normals.Add(n >= 0 ? normals[n] : new Vector3(0, 0, 0));
            g.HasNormals |= n >= 0;
            g.Corners.Add(key, g.Vertices.Count - 1);
            return g.Vertices.Count - 1;
        }
    }
}
