/*
 * Plain data holder for one phone's hardware description, with every detail kept as free text in a
 * read/write string property and no logic of its own.
 */
using System;
using System.Xml.Serialization;


namespace SystemView
{
	public class HardWareSpec
	{
        /// <summary>
        /// XmlSerializer, from the imported namespace, needs a public parameterless constructor and
        /// public read/write properties to create and fill an instance.
        /// </summary>
        public HardWareSpec()
        { 
        }


        public string Manufacturer { get; set; }
        public string Alias { get; set; }
        public string Model { get; set; }
        public string Availability { get; set; }

        public string Network { get; set; }
        public string Battery { get; set; }
        public string CPU { get; set; }
        public string Camera { get; set; }
        public string Video { get; set; }
        public string Memory { get; set; }
        public string Size { get; set; }
        public string Weight { get; set; }
        public string Screen { get; set; }
        public string Resolution { get; set; }
        public string Keyboard { get; set; }
        public string Sensors { get; set; }
        public string FormFactor { get; set; }
        public string Connectivities { get; set; }
        public string OtherFeatures { get; set; }
        public string SpecVersion { get; set; }

    }
}
