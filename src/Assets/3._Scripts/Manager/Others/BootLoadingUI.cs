/*
 * Boot screen text helper: a looping tween animates trailing dots, and methods fill the version
 * and info labels.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BootLoadingUI : ManualSingletonMono<BootLoadingUI>
{
    public Text infoLB;

    public Image loadingImage;
    public Text dotAnim;
    private Tweener tween;
    [SerializeField] private Text txtVersionGame;
    private void Start()
    {
        string str = string.Empty;

        // DOTween's string tween reveals "..." one character at a time over 0.5 seconds, then
        // restarts without end.
        tween = DOTween.To(() => str, x => str = x, "...", 0.5f)
            .SetLoops(-1, LoopType.Restart)
            .OnUpdate(() =>
            {
                dotAnim.text = " " + str;
            });
    }

    public void SetVersion()
    {
        txtVersionGame.text = "Version: " + ConfigManager.configDefaultNewUser.versionGame;
    }
    public void SetInfo(string info)
    {
        infoLB.text = info;
    }

    private void OnDisable()
    {
        tween?.Kill();
    }
}
