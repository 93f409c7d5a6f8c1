/*
 * Builds and keeps current a per-array preset from the host's line-array elements, a device table
 * and the suspension and orientation state, and serves a WPF filter view bound to it. The
 * constructor subscribes to host events, captures the dispatcher and builds the view; createView
 * and every event handler call GetArray, which runs LoadPresetConfiguration to rebuild the preset
 * in persistentData. The rebuilt preset is then pushed into the FilterListViewModel on the
 * dispatcher thread. In the other direction, filter edits from the view model become transfer
 * functions on output channels, and save requests go to persistentData. The preset in
 * persistentData.arrayPreset is the shared state: each Load step reads it, changes one part and
 * writes it back.
 */
using S4.Plugin.LineArrayMechanics;
using S4.Plugin.LineArraySuspension_v02;
using S4.Plugin.PositionOrientation;
using S4.Plugin.Persistence;
using S4.Plugin.SecondaryProperties;
using S4.Plugin.SystemDefinitionFilterData;
using S4.Plugin.TransferFunction;
using S4.Plugin.Units;
using S4.Plugin.VirtualDSP.OutputFilters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using MiriTec.classes;
using System.Windows;

namespace MiriTec
{
    class ApiController : ISecondaryPropertiesController
    {
        /// <summary>
        /// Created by createView; every handler casts its DataContext to FilterListViewModel.
        /// </summary>
        private FilterListView _view;
        private ISystemDefinitionFilterData systemDefinitionFilterData;
        private IOutputFilterAccess outputFilterAccess;
        private IUnitSystem unitSystem;
        private IOutputChannelsAccess outputChannelsAccess;
        private ILineArrayMechanics lineArrayMechanics;
        private ILineArraySuspension_v02 lineArraySuspension_V02;
        private IPositionOrientation positionOrientation;
        private CPersistentData persistentData;
        /// <summary>
        /// Captured on the thread that runs the constructor and replaced with the calling thread's
        /// dispatcher each time setTimer runs; all view-model updates are marshalled through it.
        /// </summary>
        private Dispatcher mainDispatcher;
        private CDBAccess dbAccess;


        /// <summary>
        /// Must be assigned before setOperation is called, since that method subscribes to its
        /// onAfter event.
        /// </summary>
        public CChangeOutputsOperation changeOutputsOperation { get; set; }

        public ApiController(ISystemDefinitionFilterData _systemDefinitionFilterData,
            IOutputFilterAccess _outputFilterAccess,
            IUnitSystem _unitSystem,
            IOutputChannelsAccess _outputChannelsAccess,
            ILineArrayMechanics _lineArrayMechanics,
            ILineArraySuspension_v02 _lineArraySuspension_V02,
            IPositionOrientation _positionOrientation,
            CPersistentData _persistentData
            )
        {
            systemDefinitionFilterData = _systemDefinitionFilterData;
            outputFilterAccess = _outputFilterAccess;
            unitSystem = _unitSystem;
            outputChannelsAccess = _outputChannelsAccess;
            lineArrayMechanics = _lineArrayMechanics;

            lineArraySuspension_V02 = _lineArraySuspension_V02;
            // Pin, position, orientation, element-list and per-element angle changes each trigger
            // a full preset rebuild and view refresh.
            lineArraySuspension_V02.SelectedPinpointsChanged += PinPointChanged;

            positionOrientation = _positionOrientation;

           
            positionOrientation.OrientationChanged += OrientationChanged;
            positionOrientation.PositionChanged += PositionChanged;

            lineArrayMechanics.ElementsChanged += elementChanged;
            // Only elements present now are subscribed here; elementChanged re-subscribes after
            // the element list changes.
            foreach (IElement element in lineArrayMechanics.Elements)
            {
                element.AngleChanged += AngleChanged;
            }
            persistentData = _persistentData;
            persistentData.PropertyChanged += persistentChanged;

            // Dependencies and subscriptions are set before createView because building the view
            // already runs the whole preset load.
            mainDispatcher = Dispatcher.CurrentDispatcher;

            dbAccess = new CDBAccess();

            createView();
        }

        /// <summary>
        /// Load device configuration from preset
        /// </summary>
        private void LoadDevicesStruct()
        {
            ArrayStruct preset = persistentData.arrayPreset;

            // Each row is a ';'-separated record; the loop below reads fields 0, 3, 13, 14 and 15
            // of it.
            String[] rows = dbAccess.getTableRows("Devices"); 
            var elementos = lineArrayMechanics.Elements.ToList();
            // Element 0 is left out because LoadBumperStruct treats it as the bumper, so n
            // elements give n-1 devices. For example, with 4 elements, device 0 comes from element
            // 1, and its angle comes from element 0's AngleToNextElement.
            DeviceStruct[] deviceStruct = new DeviceStruct[lineArrayMechanics.Elements.Count() - 1];
            ushort deviceIndex = 0;
            for (int i = 1; i < lineArrayMechanics.Elements.Count(); i++)
            {

                deviceStruct[deviceIndex].cabinetName = elementos[i].Label;

                // The match is a substring test, and the first row in table order whose text
                // contains the label wins. When no row matches, only cabinetName is set and the
                // other fields keep their default values.
                int currentIndex = Array.FindIndex(rows, element => element.Contains(deviceStruct[deviceIndex].cabinetName));
                if (currentIndex > -1)
                {
                    // Field 0 must be the exact name of a DeviceSerie member, otherwise Enum.Parse
                    // throws.
                    deviceStruct[deviceIndex].deviceSerie = (DeviceSerie)Enum.Parse(typeof(DeviceSerie), rows[currentIndex].Split(';')[0]);
                    deviceStruct[deviceIndex].hasAtmos = rows[currentIndex].Split(';')[3] == "1";
                    deviceStruct[deviceIndex].isArray = rows[currentIndex].Split(';')[13] == "1";
                    deviceStruct[deviceIndex].hasNU = rows[currentIndex].Split(';')[14] == "1";
                    deviceStruct[deviceIndex].hasThrow = rows[currentIndex].Split(';')[15] == "1";
                    // The angle stored for a device is the angle from the element before it to
                    // this one, converted from radians to degrees.
                    deviceStruct[deviceIndex].angle = RadiansToDegreesConverter.ToDegrees((float)elementos[i - 1].AngleToNextElement.Value);
                }
                deviceIndex++;

             }
            // Stays true only when the stored preset has the same number of devices with the same
            // cabinet names in the same order. Only then are the user's distance, filters and
            // throw carried over; in any other case they are reset to defaults.
            bool changedForm = true;
            if (persistentData.arrayPreset.devices != null)
            {
                if (deviceStruct.Length == persistentData.arrayPreset.devices.Count<DeviceStruct>())
                {
                    for (int i = 0; i < deviceStruct.Length; i++)
                    {
                        if (deviceStruct[i].cabinetName != persistentData.arrayPreset.devices[i].cabinetName)
                        {
                            changedForm = false;
                            break;
                        }
                    }
                }
                else
                    changedForm = false;

                if (changedForm)
                {
                    for (int i = 0; i < deviceStruct.Length; i++)
                    {
                        deviceStruct[i].selectedDistance = persistentData.arrayPreset.devices[i].selectedDistance;
                        deviceStruct[i].filters = persistentData.arrayPreset.devices[i].filters;
                        deviceStruct[i].selectedThrow = persistentData.arrayPreset.devices[i].selectedThrow;
                    }
                }
                else
                {
                    // Every device gets the same distance, namely the count of EVENT-30A elements.
                    int distance = getSelectedDistance();
                    for (int i = 0; i < deviceStruct.Length; i++)
                    {
                        deviceStruct[i].selectedDistance = distance;
                        deviceStruct[i].filters = PresetOperations.getDefaultFilters(deviceStruct[i].deviceSerie);
                        deviceStruct[i].selectedThrow = getSelectedThrow(i);
                    }
                }
            }
            else
            {
                int distance = getSelectedDistance();


                for (int i = 0; i < deviceStruct.Length; i++)
                {
                    deviceStruct[i].selectedDistance = distance;
                    deviceStruct[i].filters = PresetOperations.getDefaultFilters(deviceStruct[i].deviceSerie);
                    deviceStruct[i].selectedThrow = getSelectedThrow(i);
                }
            }
                

            
            // The rebuilt device list replaces the stored one completely, so the per-element
            // fields read from the table are refreshed on every load.
            preset.devices = deviceStruct;
            persistentData.arrayPreset = preset;
        }

        /// <summary>
        /// Gets the number of EVENT-30A elements in the array
        /// </summary>
        /// <returns></returns>
        private int getSelectedDistance()
        {
            // The count runs over all elements, including element 0. Callers use it both as the
            // selected distance and as the "U" unit count shown in the view.
            return lineArrayMechanics.Elements.ToList().Count(e => e.Label == "EVENT-30A");
        }

        /// <summary>
        /// Get throw configuration (0 - Low configuration, 1 - Medium configuration, 2 - high configuration)
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        private int getSelectedThrow(int idx)
        {
            int selectedThrow = 1;
            // idx is a device index, but count is the number of EVENT-30A elements in the whole
            // array.
            int count = lineArrayMechanics.Elements.ToList().Count(e => e.Label == "EVENT-30A");
            // Arrays with fewer than 6 units get medium throw everywhere. With 6 or 7 units, the
            // first device is low and the last is high. With 8 or more, the first two are low and
            // the last two are high; for example, with count 8, devices 0 and 1 get 0, 2 to 5 get
            // 1, and 6 and 7 get 2.
            if (count < 6)
                return selectedThrow;

            else if (count < 8)
            {
                if (idx == 0) //Low or Ultra configuration
                    selectedThrow = 0;
                else if (idx == count - 1)
                    selectedThrow = 2; //High configuration 
            }
            else
            {
                if (idx == 0 || idx == 1) //Ultra configuration
                    selectedThrow = 0;
                else if (idx == count - 2 || idx == count - 1)
                    selectedThrow = 2; //High configuration 
            }
            return selectedThrow;
        }

        /// <summary>
        /// Loads preset filter stated. Property isSubfilter is true when filter group is second group in UI
        /// </summary>
        private void LoadFilterStruct(bool isSubFilter)
        {
            ArrayStruct preset = persistentData.arrayPreset;
            // The main group (isSubFilter false) takes its filters from the first device flagged
            // as an array cabinet, and the sub group from the first device not flagged. It depends
            // on preset.devices having been filled by LoadDevicesStruct.
            DeviceStruct? device = preset.devices.FirstOrDefault(x => x.isArray == !isSubFilter);

            if (device != null)
            {
                if (!isSubFilter)
                    preset.globalFilters = device.Value.filters;
                else
                    preset.subFilters = device.Value.filters;
            }
            persistentData.arrayPreset = preset;
        }


        /// <summary>
        /// Loads atmosferic preset attribute
        /// </summary>
        private void LoadAtmosStruct()
        {
            ArrayStruct preset = persistentData.arrayPreset;
            AtmosStruct? atmosStruct = preset.atmosStruct;
            // An existing atmos setting is kept as it is; only a missing one is filled with the
            // defaults.
            if (!atmosStruct.HasValue)
            {
                //preset default atmos structure
                preset.atmosStruct = PresetOperations.getDefaultAtmosPreset();
            }

            persistentData.arrayPreset = preset;

        }


        /// <summary>
        /// Loads bumper configuration
        /// </summary>
        private void LoadBumperStruct()
        {
            ArrayStruct preset = persistentData.arrayPreset;
            BumperStruct bumperStruct = new BumperStruct();
            var elementos = lineArrayMechanics.Elements.ToList();
            // The bumper record is looked up by element 0's label. Its ';'-separated fields hold,
            // by position: 0 the bumper type, 2 the pin count, 3 the reverse flag, 4 the array
            // type and 5 the pinpoint flag.
            var recordToEdit = dbAccess.getBumperRecord(elementos[0].Label);
            var parts = recordToEdit.Split(';');
            bumperStruct.bumperType = (BumperType)int.Parse(parts[0]);
            bumperStruct.ArrayType = (ArrayType)int.Parse(parts[4]);
            bumperStruct.name = elementos[0].Label;

            var orientation = positionOrientation.Orientation;
            // The host orientation is copied into a System.Numerics quaternion so the helper can
            // derive the tilt angle in degrees.
            System.Numerics.Quaternion quaternion = new System.Numerics.Quaternion(
                    (float)orientation.X,
                    (float)orientation.Y,
                    (float)orientation.Z,
                    (float)orientation.W
                    );
            bumperStruct.angle = RadiansToDegreesConverter.GetAngleFromQuaternion(quaternion);
            Pinpoint[] pins = lineArraySuspension_V02.SelectedPinpoints.ToArray();
            // With fewer than two selected pinpoints, the fixed pair {1, -1} is stored; otherwise
            // the first two pinpoint ids are used and any further ones are ignored.
            bumperStruct.SelectedPins = (pins.Count() < 2) ? new int[] { 1,-1 } : new int[] { pins[0].Id, pins[1].Id };
            bumperStruct.numPins = int.Parse(parts[2]);
            bumperStruct.reverse = parts[3] == "1";
            bumperStruct.pinpoint = parts[5] == "1"; 


            preset.bumperStruct = bumperStruct;

            persistentData.arrayPreset = preset;
        }




        #region Load from preset

        /// <summary>
        /// Check preset attributes, identify the missing attributes and load de default ones if necessary, into the preset
        /// </summary>
        private void LoadPresetConfiguration()
        {
            // Devices must load first because the two filter steps read preset.devices. The filter
            // steps run in a fixed order: the main group fills globalFilters, then the sub group
            // fills subFilters.
            LoadDevicesStruct();

            LoadFilterStruct(false);

            LoadFilterStruct(true);

            LoadAtmosStruct();

            LoadBumperStruct();

        }

        #endregion

        /// <summary>
        /// Initial view constructor method
        /// </summary>
        private void createView()
        {

           // Stays null, so the view model is first built without an array; later refreshes go
           // through changeArrayValues.
           CArray carray = null;
           


            if (getCabinets() == null)
                return;
            
            //Initialize PresetConfiguration
            GetArray();

            //Initialize the View and the ViewModel
            _view = new FilterListView();
            FilterListViewModel fvlist = new FilterListViewModel(GetFrequencies(), carray, persistentData.arrayPreset);
            _view.DataContext = fvlist;
            fvlist.onFilterChanged += filterChanged;
            fvlist.onSave += ProjectSave;
            // When the main filter group has a number-of-units filter, its selection is set to the
            // device count plus "U". For example, 9 elements give 8 devices and "8U". This runs
            // only if the view model already built its groups.
            if (persistentData.arrayPreset.globalFilters.Any(x => x.filterType == FilterType.NUMBER_OF_UNITS))
            {
                int actual = persistentData.arrayPreset.devices.Length;
                var viewModel = (FilterListViewModel)_view.DataContext;
                var item = viewModel.Groups != null? viewModel.Groups[0].Items.First(f => f.filterType == FilterType.NUMBER_OF_UNITS):null;
                if (item != null)
                    item.SelectedItem = actual + "U";
            }
        }


        /// <summary>
        /// Loads the base attributes for the EV program (loads the array)
        /// </summary>
        /// <returns></returns>
        private CArray GetArray()
        {
            //sets preset attributes
            LoadPresetConfiguration();
            //Initializes the EV array with attributes
            return new CArray(persistentData.arrayPreset);
        }

        /// <summary>
        /// Method called when persistent data changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void persistentChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            setTimer();
        }

        /// <summary>
        /// This function is called by the FilterListViewModel and saves the preset attributes to the project
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arrayPreset"></param>
        private void ProjectSave(object sender, ArrayStruct arrayPreset)
        {
            //persistentData is saved with preset attributes
            persistentData.savePreset(arrayPreset);
        }


        /// <summary>
        /// Filter changed function, called when the UI app is used to change one of the filter settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void filterChanged(object sender, MyEventArgs args)
        {

            // The view model passes the channel index first and one complex response per frequency
            // point second.
            int channel = (int)args.Args[0];
            Complex[] complex = (Complex[])args.Args[1];

            List<Complex> points = new List<Complex>();

            for (int i = 0; i < complex.Length; i++)
            {
                points.Add(complex[i]);
            }

            // The response is paired with the same frequency grid returned by GetFrequencies and
            // replaces that output channel's filter.
            TransferFunction trFunction = new TransferFunction(GetFrequencies(), points);
            outputFilterAccess.SetFilter(channel, trFunction);

        }

        /// <summary>
        /// Returns the name and model of every element of the array
        /// </summary>
        /// <returns></returns>
        private Cabinet[] getCabinets()
        {
            // Unlike LoadDevicesStruct, this gives one entry per element, element 0 included,
            // filled in host order.
            Cabinet[] cabinets = new Cabinet[lineArrayMechanics.Elements.Count()];
            ushort count = 0;
            foreach (IElement Element in lineArrayMechanics.Elements)
            {
                cabinets[count].cabinetName = Element.Label;
                cabinets[count].model = Element.TypeId;
                count++;
            }

            return cabinets;
        }

        /// <summary>
        /// Get the target curve frequency values 
        /// </summary>
        /// <returns></returns>
        private List<double> GetFrequencies()
        {
            // The frequency grid is taken from the first filter of the first filter set; it is
            // copied into a new list so callers can change it without touching the host data.
            return new List<double>(systemDefinitionFilterData.FilterSets.First().Filters.First().TransferFunction.Frequencies);
        }

        /// <summary>
        /// Called when the position of the array has been changed in the host application
        /// </summary>
        public void PositionChanged()
        {
            // Records whether the view model had no groups before this refresh. Dispatcher.Invoke
            // is synchronous, so the check below runs after the refresh, once groups may have been
            // built, and the unit selection is then set once.
            bool viewModelChanged = false;
            if (((FilterListViewModel)_view.DataContext).Groups == null)
                viewModelChanged = true;
            mainDispatcher.Invoke(() =>
            {
                ((FilterListViewModel)_view.DataContext).changeArrayValues(GetArray(), persistentData.arrayPreset);
            });

            if (viewModelChanged)
            {
                if (persistentData.arrayPreset.globalFilters.Any(x => x.filterType == FilterType.NUMBER_OF_UNITS))
                {
                    int actual = persistentData.arrayPreset.devices.Length;
                    var viewModel = (FilterListViewModel)_view.DataContext;
                    var item = viewModel.Groups != null ? viewModel.Groups[0].Items.First(f => f.filterType == FilterType.NUMBER_OF_UNITS) : null;
                    if (item != null)
                        item.SelectedItem = actual + "U";
                }
            }
        }



        /// <summary>
        /// Orientation changes the bumper angle, so the whole preset is rebuilt and the view
        /// refreshed on the dispatcher thread.
        /// </summary>
        public void OrientationChanged()
        {
            mainDispatcher.Invoke(() =>
            {
                ((FilterListViewModel)_view.DataContext).changeArrayValues(GetArray(), persistentData.arrayPreset);
            });
        }



        /// <summary>
        /// Pinpoint selection feeds bumperStruct.SelectedPins, so the preset is rebuilt and the
        /// view refreshed.
        /// </summary>
        public void PinPointChanged()
        {
            mainDispatcher.Invoke(() =>
            {
                ((FilterListViewModel)_view.DataContext).changeArrayValues(GetArray(), persistentData.arrayPreset);
            });
        }


        /// <summary>
        /// Raised by a single element; the whole preset is still rebuilt, because each device's
        /// angle is read during the load.
        /// </summary>
        public void AngleChanged()
        {
            mainDispatcher.Invoke(() =>
            {
                ((FilterListViewModel)_view.DataContext).changeArrayValues(GetArray(), persistentData.arrayPreset);
            });
        }

        public void flownChanged()
        {
        }

        public void elementChanged()
        {
            // Takes the device count and the distinct series before the refresh so they can be
            // compared with the values after it.
            int elevationsBefore = persistentData.arrayPreset.devices.Length;
            DeviceSerie[] devSeries = persistentData.arrayPreset.devices.Select(d => d.deviceSerie).Distinct().ToArray();

            bool hasNumUnits = false;

            

            mainDispatcher.Invoke(() =>
            {
                ((FilterListViewModel)_view.DataContext).changeArrayValues(GetArray(), persistentData.arrayPreset);
            });

            int elevationCount = persistentData.arrayPreset.devices.Length;
            DeviceSerie[] newDevSeries = persistentData.arrayPreset.devices.Select(d => d.deviceSerie).Distinct().ToArray();

            if (persistentData.arrayPreset.globalFilters != null)
                hasNumUnits = persistentData.arrayPreset.globalFilters.Any(x => x.filterType == FilterType.NUMBER_OF_UNITS);


            // Removing and then adding again leaves each current element with exactly one
            // AngleChanged subscription, whether it is new or already existed.
            foreach (IElement element in lineArrayMechanics.Elements)
            {
                element.AngleChanged -= AngleChanged;
                element.AngleChanged += AngleChanged;
            }

            // Distinct keeps the order of first appearance, so a change in the order of series
            // also counts as a change here. When something changed, the unit selection is set to
            // the EVENT-30A count rather than the device count used in createView and
            // PositionChanged.
            if ((elevationsBefore != elevationCount || !devSeries.SequenceEqual(newDevSeries)) && hasNumUnits)
            {
                var viewModel = (FilterListViewModel)_view.DataContext;
               if (viewModel.Groups != null)
                { 
                    var item = viewModel.Groups.SelectMany(g => g.Items).FirstOrDefault(f => f.filterType == FilterType.NUMBER_OF_UNITS);
                    if (item != null)
                        item.SelectedItem = getSelectedDistance() + "U";
                }

            }
        }


            

        
        public void setOperation()
        {
            
            // Every completed outputs change schedules a delayed refresh; calling this more than
            // once adds one more subscription each time.
            changeOutputsOperation.onAfter += setTimer;

        }

        public void setAngleChanged()
        {
            // Adds setTimer to each current element's angle event; elements added later are not
            // covered, and repeated calls add more subscriptions.
            foreach (IElement element in lineArrayMechanics.Elements)
            {
                element.AngleChanged += setTimer;
            }
        }
        

        /// <summary>
        /// This function triggers a timer when the ChangeOutputsOp is performed (loudspeakes, output channel or filters are added, removed or changed)
        /// </summary>
        private void setTimer()
        {
            //saves s4 main thread dispatcher
             mainDispatcher = Dispatcher.CurrentDispatcher;

            //task wich delays the calling of the middle pass and refresh of the array properties for 250ms
             Task.Delay(250).ContinueWith(t =>
            {
                // Runs on a thread-pool thread after 250 ms. Each call schedules its own refresh,
                // so several calls within that window each rebuild the preset.
                CArray array = GetArray();

                //if array is not empty, Initiates the filters and auxiliary properties of the array 
                if (persistentData.arrayPreset.devices != null)
                {
                    // The preset read here is the one GetArray just rebuilt. The view update below
                    // calls GetArray once more on the dispatcher thread before refreshing.
                    array.setArrayStruct(persistentData.arrayPreset);
                }
                
              
                
                //Updates the view with the new array properties
                mainDispatcher.Invoke(() =>
                {
                    ((FilterListViewModel)_view.DataContext).changeArrayValues(GetArray(), persistentData.arrayPreset);
                });
            });
        }



        public object GetFormsView()
        {
            // Only WPF is offered, matching SupportedFrameworks, so the host has to use
            // GetWpfView.
            throw new NotSupportedException();
        }

        public object GetWpfView()
        {
            return _view;
        }

        public void Redo()
        {
            // Redo only schedules a delayed rebuild and refresh from the current host state,
            // through the same path as a persistent-data change.
            setTimer();
        }

        public UiFramework SupportedFrameworks => UiFramework.WPF;

        public string Title => "Global Parameters"; 
    }
}
