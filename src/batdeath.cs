/*
 * Animator state behaviour with no overridden callbacks, so it adds nothing to a state.
 */
using UnityEngine;

public class batdeath : StateMachineBehaviour
{
    
}
