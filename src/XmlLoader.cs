using System.Xml;
using UnityEngine;

/// <summary>
/// Reads a map from an XML file under Resources: its row and column counts, and one layer each
/// for terrain, world objects, indestructables, destroyables and non-walk tiles, a row a line with
/// the cells separated by commas. Each layer is handed out as rows by cols, index [row, col].
/// </summary>
public class XmlLoader
{
    int _rows;
    int _cols;
    XmlElement _map;

    public XmlLoader() { }

    public int rows
    {
        get { return _rows; }
    }

    public int cols
    {
        get { return _cols; }
    }

    public void load(string path)
    {
        TextAsset textAsset = Resources.Load(path) as TextAsset;
        if (textAsset == null)
        {
            Debug.Log("could not load map: " + path);
            return;
        }

        XmlDocument xml = new XmlDocument();
        xml.LoadXml(textAsset.text);
        _map = xml.DocumentElement;
        _rows = int.Parse(_map.GetAttribute("rows"));
        _cols = int.Parse(_map.GetAttribute("cols"));
    }

    public string[,] getDataTerrain()
    {
        return getData("terrain");
    }

    public string[,] getDataWorldObjects()
    {
        return getData("worldObjects");
    }

    public string[,] getDataIndestructable()
    {
        return getData("indestructable");
    }

    public string[,] getDataDestroyable()
    {
        return getData("destroyable");
    }

    public string[,] getDataNonWalkTiles()
    {
        return getData("nonWalkTiles");
    }

    /// <summary>
    /// Null while no map is loaded.
    /// </summary>
    string[,] getData(string layerName)
    {
        if (_map == null) { return null; }

        // The rows are joined into one comma-separated list, which fills the grid row by row.
        string[] lines = _map.SelectSingleNode(layerName).InnerText.Trim().Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i] = lines[i].Trim();
        }
        return GenericFunctions.stringTo2DArray(string.Join(",", lines), _rows, _cols, ",");
    }
}
