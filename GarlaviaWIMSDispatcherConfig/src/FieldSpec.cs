using System;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
	/// <summary>
	/// This class represents the a field in the initial XML for building database columns.
	/// </summary>
	public class FieldSpec
	{
		//name of the column in the sql database
		public string Name;

		//type of the column
		public System.Type Type;
		
		//the precision of an sql decimal							
		public int Precision;

		//the default field value
		public string DefaultValue;

		//is this column as identity column
		public bool Identity;

		//can this column be null
		public bool AllowNull;

		//Should Sql create an index
		public bool CreateIndex;

		/// <summary>
		/// This is the single constructor of this class.
		/// </summary>
		/// <param name="name">Name of the field</param>
		/// <param name="type">The type of the field</param>
		/// <param name="precision">The precision of the type</param>
		/// <param name="defaultvalue">The default value of the field</param>
		/// <param name="identity">is this field an identity column</param>
		/// <param name="allowNull">can this column contain null</param>
		/// <param name="createIndex">should an index be created for this column</param>
		public FieldSpec(string name, string type, int precision, string defaultvalue, bool identity, bool allowNull, bool createIndex)
		{
			// Values are stored as given, with no checks on name, precision or default value.
			Identity = identity;
			Name = name;
			// The type name is trimmed because it comes from setup text, and a name with spaces
			// around it would not be found. An unknown name gives a null Type rather than an
			// exception, while a null type argument throws.
			Type = System.Type.GetType(type.Trim());
			Precision = precision;
			DefaultValue = defaultvalue;
			AllowNull = allowNull;
			CreateIndex = createIndex;
		}
	}
}
