/*
 * Builds the room UI's three children when it awakes: a particle effect, a progress image and a
 * review text that starts hidden. SetAnimProgress then fills the image, and ReviewBtnShow labels
 * the text in the current language and shows it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The room's UI: the finishing effect, the video review's progress bar and the review button.
/// </summary>
public class RoomUI : MonoBehaviour
{
    public EffectCOM Effect;
    public Image Progress;
    public Text ReviewBtn;

    void Awake()
    {
        var effect = NewChild("Effect");
        // The ParticleSystem is added before EffectCOM, whose Play later fetches it with
        // GetComponent.
        effect.AddComponent<ParticleSystem>();
        Effect = effect.AddComponent<EffectCOM>();
        Progress = NewChild("Progress").AddComponent<Image>();
        ReviewBtn = NewChild("ReviewBtn").AddComponent<Text>();
        ReviewBtn.gameObject.SetActive(false);
    }

    GameObject NewChild(string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(transform);
        return go;
    }

    public void SetAnimProgress(float p)
    {
        Progress.fillAmount = p;
    }

    public void ReviewBtnShow()
    {
        ReviewBtn.text = MultiLanguage.Instance.GetLang("Review");
        ReviewBtn.gameObject.SetActive(true);
    }
}
