/*
 * Lets the player drag over a RawImage to paint its pixels, one queued position per frame. Awake
 * makes a private copy of the texture. OnDrag and Beizier queue screen positions in drawPos.
 * Update takes the first one and sets defaultColor on every pixel within 60 pixels of it, then
 * uploads the texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Raw : MonoBehaviour, IDragHandler, IBeginDragHandler
{
    RawImage waveImage;
    Texture2D showTexture;
    Color32[] pixelsBaseArr;
    Color32[] pixelsDrawArr;
    Color32 defaultColor;//需要还原的颜色
    List<Vector2> mousePos, drawPos;
    HashSet<int> hash = new HashSet<int>();//是否已经还原过
    void Awake()
    {
        mousePos = new List<Vector2>();
        drawPos = new List<Vector2>();
        waveImage = this.GetComponent<RawImage>();
        showTexture = waveImage.texture as Texture2D;
        // Drawing on a copy keeps the shared texture asset unchanged; GetPixels32 needs the
        // texture to be readable.
        showTexture = Instantiate(showTexture);
        waveImage.texture = showTexture;
        pixelsBaseArr = showTexture.GetPixels32();
        pixelsDrawArr = new Color32[pixelsBaseArr.Length];
    }

    // Update is called once per frame
    void Update()
    {
        if (drawPos.Count != 0)
        {
            // The pixels are read again each frame, so strokes from earlier frames stay.
            pixelsBaseArr = showTexture.GetPixels32();
            System.Array.Copy(pixelsBaseArr, pixelsDrawArr, pixelsBaseArr.Length);//复制像素数组
            // For example, a 1920x1080 screen, an 800x600 texture and a touch at (960,540) give
            // pixel (400,300).
            float posX = drawPos[0].x - Screen.width / 2 + showTexture.width / 2;//Raw的坐标为屏幕中心 需要偏移coordinate because raw center is in the center of screen
            float posY = drawPos[0].y - Screen.height / 2 + showTexture.height / 2;
            
            for (int i = (int)posX - 60 >= 0 ? (int)posX - 60 : 0; i < posX + 60 && i >= 0 && i < showTexture.width; i++)
                for (int j = (int)posY - 60 >= 0 ? (int)posY - 60 : 0; j < posY + 60 && j >= 0 && j < showTexture.height; j++)
                {
                    // 3600 is 60 squared, so only points inside a circle of radius 60 are painted.
                    if ((i - posX) * (i - posX) + (j - posY) * (j - posY) > 3600)
                        continue;
                    // The index is row * width + column. The hash set makes each pixel get painted
                    // only once.
                    if (!hash.Contains(j * showTexture.width + i))
                    {
                        pixelsDrawArr[j * showTexture.width + i] = defaultColor;
                        hash.Add(j * showTexture.width + i);
                    }
                }
            showTexture.SetPixels32(pixelsDrawArr);
            showTexture.Apply();
            // Only one position is used per frame, so a long queue takes several frames to paint.
            drawPos.RemoveAt(0);

        }
    }

    /// <summary>
    /// Point i uses m = (i+1)/segments, with mid weighted by (1-m)², start by 2m(1-m) and end by
    /// m². The queue gets mid, then the segments-1 inner points, then end.
    /// </summary>
    public void Beizier(Vector2 start, Vector2 mid, Vector2 end, int segments)
    {
        float t = 1.0f / segments;
        Vector2[] points = new Vector2[segments - 1];
        for (int i = 0; i < points.Length; i++)
        {
            float m = t * (i + 1);
            points[i] = (1 - m) * (1 - m) * mid + 2 * m * (1 - m) * start + m * m * end;
        }
        drawPos.Add(mid);
        drawPos.AddRange(points);
        drawPos.Add(end);
    }

    public void OnDrag(PointerEventData eventData)
    {
        drawPos.Add(eventData.position);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        mousePos.Clear();
    }
}
