/*
 * Turns horizontal drags into campaign page changes. The active page follows the finger, and past
 * 30% of the screen width it snaps to x = 0 and calls OnClickNext or OnClickPrevious with a swipe
 * sound. If the drag ends without a page change, the page tweens back to x = 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeCampaignControl : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    [SerializeField]
    private OfflineView offlineView;

    private float delta;

    private bool isDrag = false;

    public void OnBeginDrag(PointerEventData eventData)
    {
        delta = 0;
        isDrag = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        delta += eventData.delta.x;
        if (isDrag)
        {
            delta += eventData.delta.x;
            offlineView.goCurrentPrefabCampaign.anchoredPosition = new Vector2(offlineView.goCurrentPrefabCampaign.anchoredPosition.x + eventData.delta.x, offlineView.goCurrentPrefabCampaign.anchoredPosition.y);
            // Negated so a leftward drag counts as positive; with Screen.width 1000 and delta
            // -400, percentage is 0.4 and the next page opens.
            float percentage = -delta / Screen.width;

            if (Mathf.Abs(percentage) > 0.3f)
            {
                if (percentage > 0)
                {
                    // Next opens only while idCampaign is below the record count, and previous
                    // only while idCampaign is above 1, so ids stay within 1 to Count.
                    if (offlineView.idCampaign < ConfigManager.configMapMission.records.Count)
                    {
                        offlineView.goCurrentPrefabCampaign.anchoredPosition = new Vector2(0, offlineView.goCurrentPrefabCampaign.anchoredPosition.y);
                        offlineView.OnClickNext();
                        SingletonMono<SoundManager>.instance.SwipeSFX();
                        // Stops further page changes until a new drag begins, and also skips the
                        // snap-back in OnEndDrag.
                        isDrag = false;
                    }
                }
                else
                {
                    if (offlineView.idCampaign > 1)
                    {
                        offlineView.goCurrentPrefabCampaign.anchoredPosition = new Vector2(0, offlineView.goCurrentPrefabCampaign.anchoredPosition.y);
                        offlineView.OnClickPrevious();
                        SingletonMono<SoundManager>.instance.SwipeSFX();
                        isDrag = false;
                    }
                }
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isDrag)
        {
            float currentX = offlineView.goCurrentPrefabCampaign.anchoredPosition.x;
            // Tweens a local copy of x from its current value to 0 over 0.3 s, writing it to the
            // page on every update.
            DOTween.To(() => currentX, x => currentX = x, 0f, 0.3f).OnUpdate(() =>
            {
                offlineView.goCurrentPrefabCampaign.anchoredPosition = new Vector2(currentX, offlineView.goCurrentPrefabCampaign.anchoredPosition.y);
            });
        }
    }
}
