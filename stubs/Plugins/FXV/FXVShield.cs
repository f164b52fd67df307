// Stand-in for the FXV shield effect: FXVShield keeps whether it is up; nothing is drawn.
using UnityEngine;

namespace FXV
{
    public class FXVShield : MonoBehaviour
    {
        internal bool m_Active = true;
        public void SetShieldActive(bool active, bool animated) => m_Active = active;
    }
}
