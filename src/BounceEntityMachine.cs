/*
 * Entity state machine bound to one BounceEntity, which it hands to WEntityMachine unchanged.
 */
using UnityEngine;

public class BounceEntityMachine : WEntityMachine
{
    public BounceEntityMachine(BounceEntity entity): base(entity)
    {

    }
}
