using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One hero icon in the training chooser; choosing it fills the star or level cards, clicking it
/// stars up or trains the hero.
/// </summary>
public class trainheroiconUI {
    private HeroSave herosave;
    private Transform transform;
    private Image icon;
    private Image di;
    private Text lvText;
    private Text nameText;

    private TVBtn btn;

    public void Init(Transform t) {
        transform = t;
        t.GetComponent<Button>().onClick.AddListener(OnClick);
        btn = t.GetComponent<TVBtn>();
        btn.tvonchoose = OnChoose;

        icon = t.FindChild("icon2").GetComponent<Image>();
        di = t.FindChild("di").GetComponent<Image>();
        nameText = t.FindChild("name").GetComponent<Text>();
        lvText = t.FindChild("lv").GetComponent<Text>();
    }

    public void Rfresh(HeroSave save) {
        herosave = save;
        if(save != null) {
            transform.gameObject.SetActive(true);
            RoleInfo info = GameManager.GetInstance().GetHeroInfo(save.id);
            di.sprite = GameManager.GetInstance().GetSprite("UI/battle/" + (int) info.quality);
            nameText.text = info.name;
            lvText.text = "" + save.lv;
            icon.sprite = GameManager.GetInstance().GetSprite("UI/heroicon/" + info.id);
        } else {
            transform.gameObject.SetActive(false);
        }
    }

    // Redraws the same hero, e.g. its new level after training.
    public void Refersh() {
        Rfresh(herosave);
    }

    public void OnChoose(object o) {
        TrainPanel.GetInstance().ChooseHero(herosave, btn);
    }

    private void OnClick() {
        TrainPanel.GetInstance().ClickHero(herosave);
    }
}
