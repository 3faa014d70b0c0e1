/*
 * Places a countdown ice block on a randomly chosen empty result tile, locking that tile and
 * disabling its collider until enough plays melt the block. Setup picks the tile, stores the step
 * count and shows the matching ice_step number sprite. Each Play runs CorrectCo, which lowers the
 * count and swaps the sprite. At zero it reveals the tile, plays the melt animations on both
 * skeletons, shows a text effect and destroys the support, while alreadyMelting stops later plays
 * from starting a second melt.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceSupport : Support
{
    #region POPSICLE VARIABLE
    public SpriteRenderer numberSprite;
    public SkeletonAnimation underLayerAnim;

    /// <summary>
    /// Plays left before the melt; it picks the ice_step sprite and is read by IsIceMelting.
    /// </summary>
    private int steps;

    private SkeletonAnimation spineAnim; 
    private bool alreadyMelting;
    #endregion

    public IceSupport()
    {

    }

    private void Awake()
    {
        spineAnim = GetComponent<SkeletonAnimation>();
        spineAnim.state.SetAnimation(0, "ICE_IDLE", true);
    }

    #region POPSICLE FUNCTION
    public void UpdatePosition(Location location)
    {
        Vector3 p = Board.GetPosition(location) - offset;
        p.x -= 0.035f;
        transform.localPosition = p;
    }

    public override void Setup(object param)
    {
        steps = (int)param;
        List<ResultTile> listEmpty = SingletonMono<TileManager>.instance.GetResultTileEmpty(false);
        Util.Shuffle(listEmpty);
        // At least two empty tiles are required even though only the first of the shuffled list is
        // used; with fewer the support logs and destroys itself.
        if (listEmpty.Count >= 2)
        {
            location = listEmpty[0].location;
            numberSprite.sprite = SingletonMono<TileManager>.instance.GetNumberSprite("ice_step" + steps);
            SingletonMono<TileManager>.instance.GetResultTileByLocation(location).isLock = true;
            SingletonMono<TileManager>.instance.GetResultTileByLocation(location).GetComponent<BoxCollider2D>().enabled = false;
            transform.parent = SingletonMono<TileManager>.instance.transform;
            transform.localScale = Vector3.one;
            UpdatePosition(location);
            listEmpty[0].tileReference = this;
        }
        else
        {
            Debug.LogError("Not enough space for ice support, haha");
            OnItemDestroy();
        }
    }

    public override void Play()
    {
        base.Play();
        StartCoroutine(CorrectCo());
    }

    public IEnumerator CorrectCo()
    {
        if (!alreadyMelting)
        {
            // Example: Setup with 3 shows ice_step3; the first two plays show ice_step2 and
            // ice_step1, and the third reaches 0 and melts.
            steps--;
            if (steps > 0)
            {
                numberSprite.sprite = SingletonMono<TileManager>.instance.GetNumberSprite("ice_step" + steps);
            }
            else
            {
                alreadyMelting = true;
                Debug.LogError("bit ngay ma -------------> " + steps);
                numberSprite.sprite = null;
                ResultTile result = SingletonMono<TileManager>.instance.GetResultTileByLocation(location);                
                result.ShowResult();

                // The reveal comes 0.2 seconds before the melt animations, and the text effect and
                // destruction follow 1.8 seconds after that.
                yield return new WaitForSeconds(0.2f);

                IceMelting();
                yield return new WaitForSeconds(1.8f);                
                SingletonMono<GameManager>.instance.ShowTextEffect(CandyTextEffect.FreezeCandyReveal.ToString(), 0.4f);
              
                OnItemDestroy();
            }
        }
        yield return null;
    }

    private void IceMelting()
    {
        spineAnim.state.SetAnimation(0, "MELTING", false);
        underLayerAnim.state.SetAnimation(0, "MELTING", false);
    }

    public bool IsIceMelting
    {
        get
        {
            // Becomes true on the same decrement that sets alreadyMelting, so it reports melting
            // while the melt animation is still playing.
            return steps < 1;
        }
    }
    #endregion
}
