using UnityEngine;

public class MaterialDialog : BaseDialog
{
}
