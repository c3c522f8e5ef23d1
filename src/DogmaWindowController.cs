/*
 * Registers itself on CGC as the dogma controller, initializes the dogma tree with a DogmaManager,
 * and passes the tree to the UI once the game launches.
 */
using Cult;
using UnityEngine;

public class DogmaWindowController : MonoBehaviour
{
    [SerializeField] internal DogmaTree dogmaTree;
    [SerializeField] internal DogmaButtonDescription dogmaButtonDescription;

    internal DogmaManager DogmaManager;
	
    private bool _shouldInitialize = true;

    public void EarlyInitialize()
    {
        CGC.i.dogmaController = this;
    }

    public void FullInitialize(DogmaManager dogmaManager)
    {
        EarlyInitialize();
        DogmaManager = dogmaManager;
        dogmaTree.Initialize();
    }

    private void Update()
    {
        // Checked every frame until the launch flag is set, then the assignment happens once.
        if (_shouldInitialize && CGC.i.NetworkSceneLauncher.gameLaunched)
        {
            CGC.i.uiController.DogmaTree = dogmaTree;
            _shouldInitialize = false;
        }
    }
}
