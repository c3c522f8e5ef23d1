/*
 * Networked map sector that finds its bound points by casting a ray straight down through layer 12
 * and links each hit back to itself. Setting CurrentColorOwner pushes the team colour to those
 * points. CaptureSector stores the capture colour and spawns a short-lived particle when the
 * capture ends. On the master client it also sends a buffered RPC, and the other clients use it to
 * set the colour on every entry of ColorObjects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class Sector : Photon.PunBehaviour
    {
        public Building                 building                = null;
        public Cult                     CurrentCultOwner        = null;
        public List<UnityEngine.GameObject> BorderPoints;
        public List<Transform>          BoundPoints;
        public Color                    currentColor            = Color.clear;

        private PlayersControler.TeamColor _color;
        public List<UnityEngine.GameObject> ColorObjects        = new List<UnityEngine.GameObject>();

        /// <summary>
        /// The setter copies the value to every non-null bound point that has a BoundPoint
        /// component, so points added later keep their old colour owner.
        /// </summary>
        public PlayersControler.TeamColor CurrentColorOwner
        {
            set 
            { 
                _color = value;
                
                foreach (var boundPoint in this.BoundPoints)
                {
                    if (boundPoint != null && boundPoint.gameObject.GetComponent<BoundPoint>() != null)
                    {
                        boundPoint.gameObject.GetComponent<BoundPoint>().currentColorOwner = value;
                    }
                }
            }
            get
            {
                return _color;
            }
        }


        /// <summary>
        /// Awake creates the list, so LookForColorObjects in Start and the CurrentColorOwner setter
        /// never work on a null list.
        /// </summary>
        private void Awake()
        {
            this.BoundPoints = new List<Transform>();
        }

        void Start()
        {
            LookForColorObjects();
            currentColor = GameFlowController.i.GameMechanicsParameters.colors.neutralBuildings;
        }

        public void LookForColorObjects()
        {
            ColorObjects.Clear();
            building    = GetComponent<Building>();
            // The ray starts 30 units above the sector and runs 100 units down, to 70 below,
            // hitting only layer 12; RaycastAll returns every hit, not just the first.
            RaycastHit[] hit = Physics.RaycastAll(this.transform.position + new Vector3(0, 30, 0), new Vector3(0, -1, 0), 100, 1 << 12);
            
            foreach (var iHit in hit)
            {
                if (iHit.collider.gameObject.GetComponent<BoundPoint>() != null)
                {
                    // BoundPoints is not emptied here, unlike ColorObjects, so calling this again
                    // adds the same transforms twice unless ClearBoundPoints runs first.
                    this.BoundPoints.Add(iHit.collider.transform);
                    iHit.collider.gameObject.GetComponent<BoundPoint>().sector = this;
                }
            }

            if (this.BoundPoints.Count == 0)
            {
                return;
            }
        }

        /// <summary>
        /// When isEnd is set, the particle colour follows CurrentColorOwner: Blue gets the blue
        /// effect and every other team gets red. It appears 20 units above the sector and is
        /// destroyed after 2 seconds.
        /// </summary>
        public void CaptureSector(Color final, bool isEnd = false)
        {
            currentColor = final;

            if (isEnd)
            {
                if (CurrentColorOwner == PlayersControler.TeamColor.Blue)
                {
                    if (GameFlowController.i.PrefabsManager.Particles.terainConqueredBlue != null)
                    {
                        UnityEngine.GameObject conquerParticle = UnityEngine.GameObject.Instantiate(GameFlowController.i.PrefabsManager.Particles.terainConqueredBlue, this.transform.position + 20 * Vector3.up, Quaternion.identity);
                        Destroy(conquerParticle, 2);
                    }
                }
                else
                {
                    if (GameFlowController.i.PrefabsManager.Particles.terainConqueredRed != null)
                    {
                        UnityEngine.GameObject conquerParticle = UnityEngine.GameObject.Instantiate(GameFlowController.i.PrefabsManager.Particles.terainConqueredRed, this.transform.position + 20 * Vector3.up, Quaternion.identity);
                        Destroy(conquerParticle, 2);
                    }
                }
            }

            // OthersBuffered keeps the call in the room buffer, so clients that join later also
            // get the final colour. The colour travels as four floats.
            if (PhotonNetwork.isMasterClient)
            {
                photonView.RPC("RpcCaptureClientColor", PhotonTargets.OthersBuffered, final.r, final.g, final.b, final.a, isEnd);
            }
        }


        /// <summary>
        /// This overload takes the colour from CurrentCultOwner's player, sends no RPC and spawns
        /// no particle.
        /// </summary>
        public void CaptureSector()
        {
            currentColor = CurrentCultOwner.player.LiterallyPlayerColor;
        }

        /// <summary>
        /// The master ignores this call and only the other clients apply it.
        /// </summary>
        [PunRPC]
        private void RpcCaptureClient()
        {
            if (PhotonNetwork.isMasterClient == false)
            {
                CaptureSector();
            }
        }

        /// <summary>
        /// On non-master clients this sets the colour and also tints each ColorObjects entry, which
        /// must have a ColorChangeableObject component. Here the end particle spawns at the
        /// sector's own position, without the 20-unit lift used locally.
        /// </summary>
        [PunRPC]
        private void RpcCaptureClientColor(float r, float g, float b, float a, bool isEnd)
        {
            if (PhotonNetwork.isMasterClient == false)
            {
                 currentColor = new Color(r, g, b, a);

                foreach (var colorObject in ColorObjects)
                {
                    colorObject.gameObject.GetComponent<ColorChangeableObject>().ChangeToOwnColor(new Color(r, g, b, a));
                }

                if (isEnd)
                {
                    if (CurrentColorOwner == PlayersControler.TeamColor.Blue)
                    {
                        if (GameFlowController.i.PrefabsManager.Particles.terainConqueredBlue != null)
                        {
                            UnityEngine.GameObject conquerParticle = UnityEngine.GameObject.Instantiate(GameFlowController.i.PrefabsManager.Particles.terainConqueredBlue, this.transform.position, Quaternion.identity);
                            Destroy(conquerParticle, 2);
                        }
                    }
                    else
                    {
                        if (GameFlowController.i.PrefabsManager.Particles.terainConqueredRed != null)
                        {
                            UnityEngine.GameObject conquerParticle = UnityEngine.GameObject.Instantiate(GameFlowController.i.PrefabsManager.Particles.terainConqueredRed, this.transform.position, Quaternion.identity);
                            Destroy(conquerParticle, 2);
                        }
                    }
                }
            }
        }



        #region Methods
        internal void ClearBoundPoints()
        {
            BoundPoints.Clear();
        }
        #endregion
    }
}
