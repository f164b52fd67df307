/*
 * Virtual no-op show and hide hooks that BaseDialog calls; subclasses override them.
 */
using UnityEngine;

public class BaseDialogAnimation : MonoBehaviour
{
	public virtual void ShowAnimation()
	{
	}

	public virtual void HideAnimation()
	{
	}
}
