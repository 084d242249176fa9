/// <summary>
/// One hero icon in the training chooser, drawn as heroiconUI draws it; choosing it fills the star
/// or level cards, clicking it stars up or trains the hero.
/// </summary>
public class trainheroiconUI : heroiconUI {
    // Redraws the same hero, e.g. its new level after training.
    public void Refresh() {
        Rfresh(herosave);
    }

    public override void OnChoose(object o) {
        TrainPanel.GetInstance().ChooseHero(herosave, btn);
    }

    protected override void OnClick() {
        TrainPanel.GetInstance().ClickHero(herosave);
    }
}
