/*
 * Runs a timed hologram swap on the referenced object. Activation adds a prophet model under that
 * object's model, switches both models to hologram materials and starts the prophet's
 * transformation animation. Update then fades the prophet materials in and the original materials
 * out over transformationTime seconds, once per job. The lazy properties have side effects: the
 * first read of ProphetModel creates the model and repoints the object's main animator.
 */
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class TransformationInProgressJob : Job
    {
        [Required] public OnMapObject eljon;
        public float transformationTime = 3f;

        /// <summary>
        /// Starts true and is cleared only when the fade ends, so the fade runs once.
        /// </summary>
        private bool _inProgress = true;
        private Material _prophetBodyMat, _prophetCoatMat, _prophetStaffMat;
        private Material[] _vipBodyMaterials;
        private Material _vipBriefcaseMat;
        private bool _activated;
        private float _timer;
        private float _progress;
        private OnMapObjectDescriptor _prophetDescriptor;

        private ProphetTransformation VipTransformation
        {
            get
            {
                if (_vipTransformation == null && eljon != null)
                {
                    _vipTransformation = eljon.model.GetComponentInChildren<ProphetTransformation>();
                }

                return _vipTransformation;
            }
        }
        private ProphetTransformation _vipTransformation;

        private GameObject ProphetModel
        {
            get
            {
                if (_prophetModel == null && eljon != null)
                {
                    GameObject resource = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(EPersonType.Prophet).RedModel;
                    // Placed at the object's position with the rotation of the found
                    // ProphetTransformation, so VipTransformation must resolve before this runs.
                    _prophetModel = Instantiate(resource, eljon.transform.position, VipTransformation.transform.rotation, eljon.model.transform);
                    _prophetModel.transform.SetSiblingIndex(0);
                    _prophetModel.transform.localScale = 4 * Vector3.one;
                    eljon.MainAnimator = ProphetAnimator;
                }

                return _prophetModel;
            }
        }
        private GameObject _prophetModel;

        private Animator ProphetAnimator
        {
            get
            {
                if (_prophetAnimator == null)
                {
                    _prophetAnimator = ProphetModel.GetComponent<Animator>();
                }

                return _prophetAnimator;
            }
        }
        private Animator _prophetAnimator;

        public override void activate()
        {
            base.activate();
            // VipTransformation is read first. Materials are swapped and the fade enabled only
            // when both models resolve, so a missing component leaves Update idle.
            if (VipTransformation != null && ProphetModel != null)
            {
                ChangeVipMaterials();
                ProphetAnimator.SetBool("Transformation", true);
                ChangeProphetMaterials();
                _activated = true;
            }
        }

        private void ChangeVipMaterials()
        {
            // Every slot of the body's material array is replaced by the same hologram material
            // before the array is assigned back.
            _vipBodyMaterials = VipTransformation.vipBody.materials;
            for (int i = 0; i < _vipBodyMaterials.Length; i++)
            {
                _vipBodyMaterials[i] = GameFlowController.i.PrefabsManager.Materials.hologramTransformationVIP;
            }

            VipTransformation.vipBody.materials = _vipBodyMaterials.ToArray();

            VipTransformation.vipBriefcase.material = GameFlowController.i.PrefabsManager.Materials.hologramTransformationVIP;
            // The material is read back after assignment, so the stored reference is the one the
            // renderer holds, and Update fades that one.
            _vipBriefcaseMat = VipTransformation.vipBriefcase.material;
        }

        private void ChangeProphetMaterials()
        {
            ProphetTransformation pt = ProphetModel.GetComponent<ProphetTransformation>();
            pt.prophetBody.material = GameFlowController.i.PrefabsManager.Materials.hologramTransformationProphet;
            _prophetBodyMat = pt.prophetBody.material;
            pt.prophetCoat.material = GameFlowController.i.PrefabsManager.Materials.hologramTransformationProphet;
            _prophetCoatMat = pt.prophetCoat.material;
            pt.prophetStaff.material = GameFlowController.i.PrefabsManager.Materials.hologramTransformationProphetStaff;
            _prophetStaffMat = pt.prophetStaff.material;
        }

        public void Update()
        {
            if (_activated && _inProgress)
            {
                _timer += Time.deltaTime;
                // Progress is elapsed time over duration: with transformationTime 3, after 1.5
                // seconds it is 0.5 and both opacities are 1.
                _progress = _timer / transformationTime;

                // Mathf.Lerp clamps its factor to the range 0 to 1, so a final frame past the end
                // still sets exactly 2 and 0.
                _prophetBodyMat.SetFloat("_Opacity", Mathf.Lerp(0, 2, _progress));
                _prophetCoatMat.SetFloat("_Opacity", Mathf.Lerp(0, 2, _progress));
                _prophetStaffMat.SetFloat("_Opacity", Mathf.Lerp(0, 2, _progress));
                foreach (Material mat in _vipBodyMaterials)
                {
                    mat.SetFloat("_Opacity", Mathf.Lerp(2, 0, _progress));
                }
                _vipBriefcaseMat.SetFloat("_Opacity", Mathf.Lerp(2, 0, _progress));

                // The fade stops on the first frame that reaches the full duration; a
                // transformationTime of 0 ends it on the first frame with a positive time step.
                if (_progress >= 1)
                {
                    _inProgress = false;
                }
            }
        }

    }
}
