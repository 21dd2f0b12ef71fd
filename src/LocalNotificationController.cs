/*
 * Holds a three-day interval and five reminder message texts as private constants. The class
 * declares no methods, so nothing in it reads these values.
 */
#pragma warning disable 0414

using UnityEngine;
using System;

public class LocalNotificationController : MonoBehaviour
{
	
	private const int m_delayDayInterval = 3;
	
	private const string MESSAGE1 = "You're up to bat! Come back and hit it out of the park!";
	private const string MESSAGE2 = "Get back in the game and show us what you've got!";
	private const string MESSAGE3 = "It’s been a while since you’ve hit one out of the park! The fans await your comeback!";
	private const string MESSAGE4 = "Step out of the dugout and hit some balls out of the park! Your fans are waiting!";
	private const string MESSAGE5 = "The game is about to start! Come back and PLAY BALL!";
}
