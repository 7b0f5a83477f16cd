/*
 * Relays calls to the linked AttackAIAction's selected ability (fire and attack ended) and to two
 * UnityEvents set in the inspector. selectedAbility must be set before the first two are called.
 */
using TbsFramework.Players.AI.Actions;
using UnityEngine;
using UnityEngine.Events;

public class FireAttackAfterAnimation : MonoBehaviour
{
    public AttackAIAction attackAIAction;
    public UnityEvent abilityEvent;
    public UnityEvent abilityEvent2;
    void Start()
    {

    }

    public void fireAttack()
    {
        attackAIAction.selectedAbility.fire();
    }

    public void attackEnded()
    {
        attackAIAction.selectedAbility.attackAnimEndedEvent();
    }

    public void abilityAnimEvent()
    {
        abilityEvent.Invoke();
    }

    public void abilityAnimEvent2()
    {
        abilityEvent2.Invoke();
    }

    void Update()
    {

    }
}
