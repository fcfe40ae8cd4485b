// Stand-in for the search item of the outside product search engine, which can't be had: it keeps
// the curves, sound, connection and radiator data it is handed for the stand-in calculators.
using System.Collections.Generic;
using System.Linq;

namespace TorviLix
{
    /// <summary>
    /// One product as found by a product search: the curves of each of its processes, the sound measured
    /// at some operating points, its connection, and for radiators the thermal output and water volume.
    /// A calculator made from the item (CProductSearch.getAs...) computes from this data.
    /// </summary>
    public class CProductSearchItem
    {
        private readonly SortedDictionary<processId, CCurveSet> curveSets = new SortedDictionary<processId, CCurveSet>();
        private readonly List<float[]> thermalOutputs = new List<float[]>();
        private CConnectionSize connectionSize;
        private float[] volumeFactors;

        /// <summary>
        /// Adds one point of a curve of the given process. All points with the same parameter (the
        /// adjustment position or fan speed the curve was measured at) make one curve; x is the flow and
        /// y the value at that flow (total pressure, throw length, output or head). Fans and pumps give
        /// their curves under one process of their choice.
        /// </summary>
        public void addCurvePoint(processId process, float parameter, float x, float y)
        {
            getOrAddCurveSet(process).addPoint(parameter, x, y);
        }

        /// <summary>
        /// Adds the sound power levels in dB of the octave bands 63 Hz to 8 kHz measured at the operating
        /// point (x, y) of the given process.
        /// </summary>
        public void addSoundPoint(processId process, float x, float y, float[] octaveLevels)
        {
            getOrAddCurveSet(process).addSound(x, y, octaveLevels);
        }

        /// <summary>
        /// Sets the product's own air connection, which turns total pressure into static pressure.
        /// </summary>
        public void setConnectionSize(CConnectionSize connectionSize)
        {
            this.connectionSize = connectionSize;
        }

        /// <summary>
        /// Adds the thermal output of one radiator height (mm): the output in W per metre of length at
        /// an excess temperature of 50 K, and the radiator exponent.
        /// </summary>
        public void addThermalOutput(float height, float outputPerMetre, float exponent)
        {
            thermalOutputs.Add(new[] { height, outputPerMetre, exponent });
        }

        /// <summary>
        /// Sets the factors of the radiator water volume V = a·h·w + b·h + c·w + d, with height h and
        /// width w in metres.
        /// </summary>
        public void setVolumeFactors(float a, float b, float c, float d)
        {
            volumeFactors = new[] { a, b, c, d };
        }

        internal CConnectionSize getConnectionSize()
        {
            return connectionSize;
        }

        /// <summary>
        /// Thermal outputs as { height, output per metre, exponent }, lowest height first.
        /// </summary>
        internal List<float[]> getThermalOutputs()
        {
            return thermalOutputs.OrderBy(t => t[0]).ToList();
        }

        internal float[] getVolumeFactors()
        {
            return volumeFactors;
        }

        /// <summary>
        /// The processes that have curves, in the order of their codes.
        /// </summary>
        internal processId[] getProcesses()
        {
            return curveSets.Where(c => !c.Value.isEmpty()).Select(c => c.Key).ToArray();
        }

        /// <summary>
        /// Ventilation when the item has ventilation curves, otherwise its first process with curves.
        /// </summary>
        internal processId getDefaultProcess()
        {
            processId[] processes = getProcesses();
            if (processes.Length == 0 || processes.Contains(processId.PI_VENTILATION))
            {
                return processId.PI_VENTILATION;
            }

            return processes[0];
        }

        /// <summary>
        /// The curves of a process; an empty set when the item has none.
        /// </summary>
        internal CCurveSet getCurveSet(processId process)
        {
            return curveSets.TryGetValue(process, out CCurveSet curveSet) ? curveSet : new CCurveSet();
        }

        private CCurveSet getOrAddCurveSet(processId process)
        {
            if (!curveSets.TryGetValue(process, out CCurveSet curveSet))
            {
                curveSet = new CCurveSet();
                curveSets.Add(process, curveSet);
            }

            return curveSet;
        }
    }
}
