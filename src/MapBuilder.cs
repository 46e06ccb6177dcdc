/*
 * Picks the world map texture for the furthest opened location and reports which location lies
 * under a screen point. Build loads a byte grid from the metainfo resource, with one byte per 3x3
 * block of map pixels. Each byte holds a location index plus one, or 0 for no location. Build then
 * puts the texture of the highest-index opened location on the world material. GetLocationByPixels
 * needs Build to have found a texture first.
 */
using System.IO;
using UnityEngine;

public class MapBuilder : MonoBehaviour
{
    public Texture2D[] Map;

    public Texture2D[] Pieces;

    public Vector2[] PiecePosition;
    
    public Material WorldMaterial;

    private Texture2D _newMap;

    private byte[] _locationsMap;

    private void Start()
    {
        Build();
    }

    public void Build()
    {
        LoadMetadata();
        

        for (int i = 0; i < ServiceLocator.Instance.Profile.NumberOfLocations(); i++)
        {
            // Later opened locations overwrite earlier ones, so the highest opened index wins. If
            // none is opened, the material keeps its current texture.
            if (ServiceLocator.Instance.Profile.IsLocationOpened(i))
                _newMap = Map[i];
        }
        if (_newMap==null)
        {
            Debug.Log("Empty");
            return;
        }
        WorldMaterial.SetTexture("_MainTex", _newMap);
    }

    private void CreateMetadata()
    {
        var width = Map[0].width / 3;
        var height = Map[0].height / 3;
        // One byte per 3x3 pixel block of the first map; piece pixels that fall outside the grid
        // wrap around horizontally and vertically.
        _locationsMap = new byte[height * width];
        for (int i = 0; i < Pieces.Length; i++)
        {
            var pixels = Pieces[i].GetPixels();
            for (int x = 0; x < Pieces[i].width; x++)
            {
                for (int y = 0; y < Pieces[i].height; y++)
                {
                    int xPos = (int)(PiecePosition[i].x - Pieces[i].width / 2 + x) / 3;
                    int yPos = (int)(PiecePosition[i].y - Pieces[i].height / 2 + y) / 3;
                    if (xPos < 0)
                    {
                        xPos = width + xPos;
                    }
                    if (yPos < 0)
                    {
                        yPos = height + yPos;
                    }
                    if (xPos > width)
                    {
                        xPos -= width;
                    }
                    if (yPos > height)
                    {
                        yPos -= height;
                    }
                    // Only fully opaque piece pixels mark the grid, and piece i is stored as i+1.
                    if (pixels[x + y*Pieces[i].width].a == 1f)
                        _locationsMap[xPos + yPos * width] = (byte)(i+1);
                }
            }
        }
        File.WriteAllBytes("D:/Downloads/metainfo.txt", _locationsMap);
    }

    private void LoadMetadata()
    {
        TextAsset textAsset = Resources.Load("metainfo") as TextAsset;
        Stream stream = new MemoryStream(textAsset.bytes);
        BinaryReader binaryReader = new BinaryReader(stream);
        // Reads width × height / 9 bytes, which matches the grid size CreateMetadata writes.
        _locationsMap = binaryReader.ReadBytes(Map[0].width * Map[0].height / 9);
        binaryReader.Close();
        stream.Close(); 
        System.GC.Collect();
    }

    public int GetLocationByPixels(int x, int y, Vector2 displacement)
    {
        // Maps a screen pixel to map texture pixels. The offset from screen center is scaled by
        // 450 on x and 800 on y, then times 1.5, around the texture center. It is then shifted by
        // displacement minus 0.25 of the texture size and wrapped. Example: at screen center with
        // displacement (0.25, 0.25) on a 3000-wide map, locX is 1500, which is grid column 500.
        int locX = (int)((x / (float)Screen.width - 0.5f) * 450);
        locX = (int)(_newMap.width / 2 + locX*1.5f);
        locX = (int)(locX + (displacement.x - 0.25f) * _newMap.width) % _newMap.width;
        if (locX < 0)
        {
            locX = _newMap.width - Mathf.Abs(locX) % _newMap.width;
        }
        int locY = (int)((y / (float)Screen.height - 0.5f) * 800);
        locY = (int)(_newMap.height / 2 + locY * 1.5f);
        locY = (int)(locY + (displacement.y - 0.25f) * _newMap.height) % _newMap.height;
        if (locY < 0)
        {
            locY = _newMap.height - Mathf.Abs(locY) % _newMap.height;
        }
        locX = locX / 3;
        locY = locY / 3;
        // Subtracting one turns an empty cell into -1 and a stored i+1 back into location i.
        return _locationsMap[locX + (locY * _newMap.width / 3)] - 1;
    }
}
