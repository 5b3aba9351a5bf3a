/*
 * Runs a fixed 15-step tutorial in a label. currentStep indexes the Steps text, and ShowStep
 * writes that text, shows or hides the Next button and turns pause on or off for the step. The
 * player moves forward with Next, while race events jump straight to set steps: PreStaged to 10,
 * Staged to 12, Launched to 14, and BurnoutComplete one step forward. Instance holds the first
 * Tutorial to be enabled or initialized, and ShowStep needs UIController.Instance to be set.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Assigned only while null, so the first Tutorial to run OnEnable or Initialize keeps it and
    /// later ones do not replace it.
    /// </summary>
    public static Tutorial Instance;
    public UILabel textBox;
    public GameObject button;
    public int currentStep;
    
    public static string[] Steps
    {
        get
        {
            // A new array is built on each access, and indices 0-14 are the valid values of
            // currentStep.
            string[] steps = new string[15];
            steps[0] = "Lets first get acquainted with our racing screen. On the left you see a bunch of lights - these are what drag racers call \"The Tree\".";
            steps[1] = "The tree tells you important information about the race - if you're staged or not, if the opponent is staged, and most importantly, when to launch your car.";
            steps[2] = "Below the tree you will see a \"Launch\" button. This button will raise your RPMs to a set level before your launch. Once you see green on the tree, let go of this and you will launch.";
            steps[3] = "On the bottom of the screen is your dashboard. From left to right you will see your tire temperature, RPM, speed, current gear, and at the upper right is your shift light.";
            steps[4] = "On the lower right of the screen is the Burnout/Stage/Shift button. This button changes as the race progresses - we will walk through that later.";
            steps[5] = "On the upper right of the screen is the pause button. If you need a bathroom break or want to exit a race, simply tap that button.";
            steps[6] = "Ok, now that we're familiar with the interface, it's time to get racing!";
            steps[7] = "The first step in drag racing is doing a good burnout. You heat your tires up so that they become more sticky. If you heat them up too much though, they will lose grip.";
            steps[8] = "To start your burnout, place and *HOLD* your thumb on the burnout button below. Once the tire temp gauge gets close to the top of the green lift your thumb up.";
            steps[9] = "Good job! Your burnout is complete. Now your car will roll forward and do what is called \"Pre-Staging\" just sit back and relax for a minute while it pre-stages.";
            steps[10] = "Ok, now you are pre-staged. If you look at the lights on the left side of the screen you will see that the pre-stage lights are on for your lane (the left lane).";
            steps[11] = "When you're ready to race, tap the \"Stage\" button. Your car will roll forward and become completely \"Staged\".";
            steps[12] = "When both cars are completely staged it's game time. After tapping \"Next\" place your left thumb on the \"Launch\" button and *HOLD* it down.";
            steps[13] = "You will start to see the tree count down. When you see the green light, let go of the \"Launch\" button!";
            steps[14] = "Now you're racing! The only thing left to do is scream down the track and make sure you tap \"Shift\" when your shift light turns on!";
            return steps;
        }
    }

	void OnEnable()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	public void Initialize()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

    public void Next()
    {
        ++currentStep;

        // Moving past step 14 rewinds to step 0, which ShowStep displays, and then hides the
        // panel, so the next Show starts from the beginning.
        if (currentStep >= Steps.Length)
        {
            Reset();
            Hide();
        }
        else
        {
            ShowStep();
        }
    }

	public void Staged()
	{
		// Jumps regardless of the current step, so a call out of order can skip or repeat text.
		currentStep = 12;
		ShowStep();
	}

	public void PreStaged()
	{
		currentStep = 10;
		ShowStep();
	}

	public void BurnoutComplete()
	{
		// Advances by one only, so from step 8 (the held burnout) it shows step 9.
		Next();
	}

	public void Launched()
	{
		currentStep = 14;
		ShowStep();
	}

	public void RaceOver()
	{
		
	}

    public void ShowStep()
    {
        // there are some steps that don't need a 'next' button - the others are covered by this code
        if (currentStep == 8 || currentStep == 9 || currentStep == 11 || currentStep == 13 || currentStep == 14)
        {
            button.SetActive(false);
        }
        else
        {
            button.SetActive(true);
        }
        // Pause is on for steps 0-7, 10 and 12 and off where the race has to run, such as 8 and 9
        // during burnout and pre-staging.
        if (currentStep < 8 || currentStep == 10 || currentStep == 12)
        {
            UIController.Instance.PauseOn(false);
        }
        else
        {
            UIController.Instance.PauseOff();
        }
        // A currentStep outside 0-14 throws here, since Steps holds only 15 entries.
        textBox.text = Steps[currentStep];
    }

    public void Reset()
    {
        currentStep = 0;
        ShowStep();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Show does not call ShowStep, so the label keeps whichever step was shown last until
        // something advances or resets it.
        UIController.Instance.PauseOn(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
