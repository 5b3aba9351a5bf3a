// Handler types of RaceTiming's events (lane index first where there is one).
public delegate void IntervalTimeHandler(int laneIndex, Timeslip timeslip, RunStage runStage);
/// <summary>
/// Yellow-light handlers also get which light is meant, as lightIndex.
/// </summary>
public delegate void YellowLightHandler(int laneIndex, int lightIndex);
public delegate void RedLightHandler(int laneIndex);
public delegate void GreenLightHandler(int laneIndex);
public delegate void DeepStagedHandler(int laneIndex);
/// <summary>
/// The pre-stage and stage light handlers get an isLit flag that says whether the light is lit.
/// </summary>
public delegate void LightPreStagedHandler(int laneIndex, bool isLit);
public delegate void LightStagedHandler(int laneIndex, bool isLit);
public delegate void DQHandler(int laneIndex);
public delegate void HardStopHandler(int laneIndex);
public delegate void GreenLightExpectedHandler(int laneIndex, float expectedTime);
public delegate void StagedHandler(int laneIndex, bool fullyStaged);
/// <summary>
/// This handler gets no lane index but the whole timeslip array; the reset and everyone-staged
/// handlers take nothing.
/// </summary>
public delegate void RaceCompleteHandler(Timeslip[] timeslips);
public delegate void ResetHandler();
public delegate void EveryoneStagedHandler();
