/*
 * Seven int states from 0 to 6, with State0 as the default.
 */
namespace States;

internal enum StateCode : int
{
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3,
    State4 = 4,
    State5 = 5,
    State6 = 6,
}
