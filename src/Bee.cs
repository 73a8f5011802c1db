/*
 * Adds bee-specific behaviour to the StoryNPC battle: a particle effect that plays for the length
 * of the fight, random roaming across the gameplay canvas, and an attack every two seconds. The
 * base class is expected to run BattleMove and BattleAttack as coroutines and to call Destroy when
 * the battle ends. The "BeeParticle" object must exist in the scene, or StartBattle and Destroy
 * fail.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Bee : StoryNPC
{
    public GameObject hitPrefab;

    public override void StartBattle(int hp, int time)
    {
        base.StartBattle(hp, time);
        GameObject.Find("BeeParticle").GetComponent<ParticleSystem>().Play();
    }


    /// <summary>
    /// The bee is moved under PanelMain with a bottom-centre pivot, so its anchored y is its bottom
    /// edge; sibling index 3 sets its draw order among PanelMain's children.
    /// </summary>
    protected override IEnumerator BattleMove()
    {
        transform.SetParent(GameObject.Find("PanelMain").transform);
        GetComponent<RectTransform>().pivot = new Vector2(.5f, 0);
        transform.SetSiblingIndex(3);
        while (true)
        {
            var width = GameObject.Find("CanvasGamePlay").GetComponent<RectTransform>().rect.width;
            var height = GameObject.Find("CanvasGamePlay").GetComponent<RectTransform>().rect.height;
            var x = Random.Range(0, width);
            var val = Mathf.Abs(GetComponent<RectTransform>().anchoredPosition.x - x);
            // X and Y tweens share one duration scaled by horizontal distance: on a 1000-wide
            // canvas, moving from x 200 to 700 gives val 500 and a 1.75 s move.
            GetComponent<RectTransform>().DOAnchorPosX(x, val / width * 3.5f).SetEase(Ease.Linear);
            // The bee may dip half its height below the bottom and rise until only a quarter of
            // its height is left below the top edge.
            var y = Random.Range(-GetComponent<RectTransform>().rect.height / 2, height - GetComponent<RectTransform>().rect.height / 4);
            GetComponent<RectTransform>().DOAnchorPosY(y, val / width * 3.5f).SetEase(Ease.Linear);
            // The wait is 5/3.5 of the move time, so in the example the bee rests 0.75 s after
            // each 1.75 s move before choosing a new target.
            yield return new WaitForSeconds(val / width * 5);
        }
    }

    /// <summary>
    /// Each loop triggers the attack animation and spawns a hit effect on the UI canvas at the
    /// bee's world position.
    /// </summary>
    protected override IEnumerator BattleAttack()
    {
        while (true)
        {
            animator.SetTrigger("Attack");
            var go = Instantiate(hitPrefab, GameManager.Instance.uiManager.canvasUI.transform);
            go.transform.position = transform.position;
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// The particles are stopped before the base teardown runs.
    /// </summary>
    protected override void Destroy()
    {
        GameObject.Find("BeeParticle").GetComponent<ParticleSystem>().Stop();
        base.Destroy();
    }
}
