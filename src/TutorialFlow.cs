/*
 * Steps through a tutorial one entry at a time; currentStep is 1-based, so step n shows
 * tutorialSteps[n-1] and hides every other active step. nextStep runs the action of the step being
 * left, then advances. It does nothing while a step animates, and onStepComplete clears that flag
 * and advances on its own when the finished step is auto.
 */
using UnityEngine;

public class TutorialFlow : MonoBehaviour {
    public TutorialStep[] tutorialSteps;

    public int currentStep { get; private set; }
    private bool isAnimating;

    void Start() {
    }

    /// <summary>
    /// The first nextStep runs no action, since step 0 has no entry.
    /// </summary>
    public void init() {
        currentStep = 0;
        nextStep();
    }

    public void displayStep(int step) {
        for (int i = 0; i < tutorialSteps.Length; i++) {
            if (i == step - 1) {
                isAnimating = true;
                tutorialSteps[i].showStep(onStepComplete);
            }
            else {
                if (tutorialSteps[i].gameObject.activeInHierarchy) {
                    tutorialSteps[i].hideStep(null);
                }
            }
        }
    }

    private TutorialStep getTutorialStep(int step) {
        if (step <= tutorialSteps.Length && (step - 1) >= 0) {
            return tutorialSteps[step - 1];
        }
        return null;
    }
    
    public void nextStep() {
        if (!isAnimating) {
            executeStepAction(currentStep);
            currentStep++;
            displayStep(currentStep);
        }
    }

    private void onStepComplete()
    {
        isAnimating = false;
        var lastStep = Mathf.Max(0, currentStep - 1);
        if (tutorialSteps[lastStep].isAuto) {
            nextStep();
        }
    }

    private void executeStepAction(int step) {
        var checkedStep = step - 1;
        if (checkedStep >= 0 && checkedStep < tutorialSteps.Length) {
            tutorialSteps[checkedStep].executeAction();
        }
    }
}
