/*
 * Abstract screen base that makes subclasses implement refresh and release hooks.
 */
using UnityEngine;

namespace FenvaDex.Union
{
    public abstract class BaseUi : MonoBehaviour
    {
        public abstract void OnRefreshUi();


        public abstract void OnRelease();
    }
}
