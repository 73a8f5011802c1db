/*
 * Base of the single scripts that sit on the shared canvas; the views they create go under
 * _commonCanvasTransform, the canvas this script is on.
 */
using UnityEngine;

namespace FenvaDex.Union
{
    public class CommonCanvasScript<T> : MonoSingletonBase<T> where T : MonoBehaviour
    {
        protected Transform _commonCanvasTransform
        {
            get { return transform; }
        }
    }
}
