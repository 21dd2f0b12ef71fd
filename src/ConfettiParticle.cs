/*
 * Adds nothing to BaseParticle; all confetti behaviour comes from the base class.
 */
using UnityEngine;

public class ConfettiParticle : BaseParticle 
{
	
}
