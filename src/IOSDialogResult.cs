/*
 * Dialog outcomes: yes/no answers and rating-prompt responses, numbered 0 to 4.
 */
using UnityEngine;


public enum IOSDialogResult  {

	YES = 0,
	NO = 1,

	RATED = 2,
	REMIND = 3,
	DECLINED = 4
}
