/*
 * On Awake, hooks the required Button's click to the SoundManager singleton's button sound.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSFX : MonoBehaviour
{

    void Awake()
    {
        this.gameObject.GetComponent<Button>().onClick.AddListener(Onclick);
    }

    void Onclick()
    {
        SingletonMono<SoundManager>.instance.ButtonSFX();
    }
}
