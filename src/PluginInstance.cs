/*
 * Handles the host's side of the plug-in's lifetime: the host injects its data models, asks for
 * the persistence model, then creates the secondary-properties controller and the change-outputs
 * operation. InjectModel stores each injected model in a field chosen by the generic type
 * argument, GetModel and CreateController build the plug-in's own objects, and GetOperation wires
 * its operation into the controller. The calls depend on order: the controller is built from
 * whatever fields are set when CreateController runs, and GetOperation reaches through the
 * controller. Any unsupported type argument throws NotImplementedException.
 */
using System;
using S4.Plugin;
using S4.Plugin.SystemDefinitionFilterData;
using S4.Plugin.VirtualDSP.OutputFilters;
using S4.Plugin.Units;
using S4.Plugin.LineArrayMechanics;
using S4.Plugin.VDSP.ChangeOutCountOp;
using S4.Plugin.Persistence;
using S4.Plugin.LineArraySuspension_v02;
using S4.Plugin.SecondaryProperties;
using MiriTec;
using MiriTec.classes;

namespace myGll
{
    class PluginInstance : IPluginInstance
    {
        /// <summary>
        /// Host models filled by InjectModel; each stays null until its interface is injected and
        /// is passed as is to ApiController.
        /// </summary>
        private ISystemDefinitionFilterData _systemDefinitionFilterData = null;
        private IOutputFilterAccess _outputFilterAccess = null;
        private IUnitSystem _unitSystem = null;
        private IOutputChannelsAccess _outputChannelsAccess = null;
        private ILineArrayMechanics _lineArrayMechanics = null;
        private ILineArraySuspension_v02 _lineArraySuspension_V02 = null;
        private S4.Plugin.PositionOrientation.IPositionOrientation _positionOrientation = null;

        /// <summary>
        /// Created by CreateController and used by GetOperation; null until the controller exists.
        /// </summary>
        private ApiController _apiController = null;

        private CChangeOutputsOperation _changeOutputsOperation = null;
        /// <summary>
        /// Set by GetModel; CreateController passes the value current at that moment, so a
        /// persistence object requested later is not the one the controller holds.
        /// </summary>
        private CPersistentData _persistentData = null;

        public void Dispose()
        {

        }

        /// <summary>
        /// Dispatch is on the type argument T, not the runtime type of model, so the host must call
        /// it with the interface itself as T; injecting the same interface again replaces the
        /// earlier model.
        /// </summary>
        public void InjectModel<T>(T model) where T : class
        {
            if (typeof(T) == typeof(ISystemDefinitionFilterData))
            {
                _systemDefinitionFilterData = model as ISystemDefinitionFilterData;
            }
            else if (typeof(T) == typeof(IOutputFilterAccess))
            {
                _outputFilterAccess = model as IOutputFilterAccess;
            }
            else if (typeof(T) == typeof(IUnitSystem))
            {
                _unitSystem = model as IUnitSystem;
            }
            else if (typeof(T) == typeof(IOutputChannelsAccess))
            {
                _outputChannelsAccess = model as IOutputChannelsAccess;
            }
            else if (typeof(T) == typeof(ILineArrayMechanics))
            {
                _lineArrayMechanics = model as ILineArrayMechanics;
            }
            else if (typeof(T) == typeof(ILineArraySuspension_v02))
            {
                _lineArraySuspension_V02 = model as ILineArraySuspension_v02;
            }
            else if (typeof(T) == typeof(S4.Plugin.PositionOrientation.IPositionOrientation))
            {
                _positionOrientation = model as S4.Plugin.PositionOrientation.IPositionOrientation;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public T GetModel<T>() where T : class
        {
            if (typeof(T) == typeof(IPersistentData))
            {
                // Each call creates a fresh persistence object and replaces the stored one.
                _persistentData = new CPersistentData();
                return _persistentData as T;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public T GetOperation<T>() where T : class
        {
            if (typeof(T) == typeof(IChangeOutputsOperation))
            {
                _changeOutputsOperation = new CChangeOutputsOperation();
                // Needs CreateController to have run first; while _apiController is still null
                // this line throws NullReferenceException. The operation is handed to the
                // controller before setOperation is called.
                _apiController.changeOutputsOperation = _changeOutputsOperation;
                _apiController.setOperation();
                return _changeOutputsOperation as T;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public T CreateGui<T>() where T : class
        {
            throw new NotImplementedException();
        }

        public T CreateController<T>() where T : class
        {
            if (typeof(T) == typeof(ISecondaryPropertiesController))
            {
                // Only this injected model is checked; the other injected models may still be null
                // and are passed through as they are.
                if (null == _systemDefinitionFilterData)
                {
                    throw new InvalidOperationException("Plug-In API guarantees injects to come first: Missing line array mechanics inject.");
                }
                _apiController = new ApiController(_systemDefinitionFilterData,
                                                    _outputFilterAccess,
                                                    _unitSystem,
                                                    _outputChannelsAccess,
                                                    _lineArrayMechanics,
                                                    _lineArraySuspension_V02,
                                                    _positionOrientation,
                                                    _persistentData);
                return _apiController as T;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

    }
}
