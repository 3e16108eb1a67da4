/*
 * Runs a scripted assassin ambush. After a delay a two-line dialogue plays, and closing it makes
 * the assassin play its attack animation. The attack hits the hero through Spine animation events,
 * then the assassin vanishes in smoke. Start registers AssassinAttack as the dialogue manager's
 * completion callback before opening the dialogue, so the attack begins only when the player
 * closes the last line. ExecuteEvent waits for the attack animation's full duration before marking
 * the event finished.
 */
using UnityEngine;
using System.Collections;

public class AssassinEventScript : MonoBehaviour {

    public GameObject assassin;
    public GameObject poofDisapear;
    public GameObject smokeBlack;
    [HideInInspector] public ParticleSystem PS_Alert;

    public int attack;
    public float delay;

    IEnumerator Start()
    {
        PS_Alert = assassin.transform.FindChild("PS_Monster_Alert").GetComponent<ParticleSystem>();

        yield return new WaitForSeconds(delay);
        // Must be set before MultiDial runs, since the manager calls this callback once on close
        // and then clears it.
        DialogueManager.dm.onComplete = AssassinAttack;
        DialogueManager.dm.MultiDial("Event", "Assassin", "txt", "Assassin", 1, false, 2, false, null);

        // Every event fired by the assassin's Spine animation state calls Dealdamage, whatever the
        // event's name.
        assassin.GetComponent<SkeletonAnimation>().state.Event += Dealdamage;
    }

    public IEnumerator ExecuteEvent()
    {
        if (GlobalManagerScript.gm.difficulty <= 2)
        { PS_Alert.Play(); }

        assassin.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "attaque", false);
        // This is the duration of the clip just set on track 0, so the assassin disappears only
        // once the attack has played through.
        float time = assassin.GetComponent<SkeletonAnimation>().state.GetCurrent(0).animation.duration;
        yield return new WaitForSeconds(time);

        AssassinDisapeared();
    }

    void AssassinDisapeared()
    {
        GameObject.Find("EventManager").GetComponent<EventManagerScript>().eventIsFinished = true;
        poofDisapear.GetComponent<ParticleSystem>().Play();
        smokeBlack.GetComponent<ParticleSystem>().Stop();
        assassin.GetComponent<MeshRenderer>().enabled = false;
    }


	void AssassinAttack()
	{
        StartCoroutine(ExecuteEvent());
	}

    void Dealdamage(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        HeroScript hs = GlobalManagerScript.gm.hero.GetComponent<HeroScript>();
        Vector3 pos = GlobalManagerScript.gm.hero.transform.position + new Vector3(0, 100, 0);

        if (!hs.bouclierOn)
        {
            Instantiate(ParticlesManagerScript.pm.PS_Monster_Attack, pos, ParticlesManagerScript.pm.PS_Monster_Attack.transform.rotation);
            GlobalManagerScript.gm.hero.ShakeThis(new Vector3(0.1f, 0, 0), 0.1f);
            // Each attack point removes half a life while Life is above 0.5. For example, attack 3
            // from Life 1.5 gives 1.0, then 0.5, and the third pass just sets 0.5.
            for (int i = 0; i < attack; i++)
            {
                if (hs.Life > 0.5f)
                {
                    hs.Life -= 0.5f;
                    hs.SetLife(hs.Life);
                }
                else
                {
                    // Sets Life directly, without the SetLife call the other branch makes.
                    hs.Life = 0.5f;
                }
            }
        }
        else
        {
            Instantiate(ParticlesManagerScript.pm.PS_Monster_AttackMissed, pos, ParticlesManagerScript.pm.PS_Monster_AttackMissed.transform.rotation);
        }
    }
}
