using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class CharacterImagesController
{
    /// <summary>
    /// These fields are overwritten by every CheckValid call, so they always refer to the object
    /// passed most recently.
    /// </summary>
    private Animator anim;
    private CharacterImages images;

    /// <summary>
    /// Init? image? Why? Image between types!
    /// </summary>
    public void InitImage(GameObject go, int type, int phase = 0)
    {
        if (CheckValid(go))
        {
            images.CurrentPhase = 0;

            // type must be a valid index into Characters. The phase list is replaced with a fresh
            // copy of that type's controllers.
            int count = images.Characters[type].anims.Count;
            images.PhaseAnims = new List<AnimatorOverrideController>(count);
            for (int i = 0; i < count; i++)
            {
                images.PhaseAnims.Add(images.Characters[type].anims[i]);
            }
            images.CurrentPhase = phase;
            ChangeToPhase(go, images.CurrentPhase);
        }
    }

    public void ChangeToNextPhase(GameObject go, string statename)
    {
        if (null == go || string.IsNullOrEmpty(statename))
        {
            return;
        }

        if (CheckValid(go))
        {
            images.DoCoroutine(WaitAnimStop(statename, anim, images));
        }
        else
        {
            //Error
        }
    }

    public void ComeOnStage(GameObject go, string statename)
    {
        if (null == go || string.IsNullOrEmpty(statename))
        {
            return;
        }

        if (CheckValid(go))
        {
            anim.Play(statename, 0);
        }
        else
        {
            //Error
        }
    }

    public void ChangeToPhase(GameObject go, int goal)
    {
        if (CheckValid(go))
        {
            images.CurrentPhase = goal;
            // Phase numbers index PhaseAnims directly, so PhaseAnims needs more than maxPhase
            // entries.
            anim.runtimeAnimatorController = images.PhaseAnims[images.CurrentPhase];
        }
    }

    /// <summary>
    /// Besides validating, this caches the Animator and CharacterImages of go for use by the caller,
    /// which hands them to any coroutine it starts.
    /// </summary>
    private bool CheckValid(GameObject go)
    {
        anim = go.GetComponent<Animator>();
        images = go.GetComponent<CharacterImages>();
        if (anim != null && images != null)
        {
            return true;
        }
        else
        {
            anim = null;
            images = null;
            return false;
        }
    }

    private bool hasComponent<T>(GameObject go)
    {
        T component = go.GetComponent<T>();
        if (null != component)
            return true;
        return false;
    }

    private bool hasComponent<T>(GameObject go, out T component)
    {
        if ((component = go.GetComponent<T>()) != null)
            return true;
        return false;
    }

    /// <summary>
    /// The state is played, then its progress is checked one frame later. Until the state reaches
    /// 90% of its length, a new instance of this coroutine is started on the next frame. It keeps
    /// its own Animator and CharacterImages, as a later call may cache another object's.
    /// </summary>
    private IEnumerator WaitAnimStop(string statename, Animator anim, CharacterImages images)
    {
        anim.Play(statename, 0);
        Debug.Log("Coroutine starts.");
        yield return null;
        AnimatorStateInfo stateinfo = anim.GetCurrentAnimatorStateInfo(0);
        if (stateinfo.IsName(statename) && stateinfo.normalizedTime >= 0.9f)
        {
            // Advancing to the next phase swaps the whole controller, so statename only needs to
            // exist in the current controller.
            images.CurrentPhase++;
            anim.runtimeAnimatorController = images.PhaseAnims[images.CurrentPhase];
        }
        else
        {
            images.DoCoroutine(WaitAnimStop(statename, anim, images));
        }
    }
}
