/*
 * Row in the episode list: Setup copies a config record's name, description and id, and the choose
 * button plays a click sound and opens that episode.
 */
using UnityEngine;

public class EpisodeItem : MonoBehaviour
{
    [HideInInspector]
    public int id;

    public UILabel name;
    public UILabel description;

    public void Setup(ConfigEpisodeRecord configEpisode)
    {
        name.text = configEpisode.name;
        description.text = configEpisode.description;
        id = configEpisode.id;
    }

    public void OnChooseButtonClick()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        SingletonMono<LevelManager>.instance.OpenEpisode(id);
    }
}
