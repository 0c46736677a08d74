using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Clase utilizada para guardar ModelInfo y ARModelInfo.
/// </summary>
public static class FilePos
{

    //Solo se permiten deserializar los tipos del propio modelo.
    private sealed class ModelInfoBinder : SerializationBinder
    {
        /// <summary>
        /// Only these four types may be bound during deserialization; any other type name throws
        /// SerializationException.
        /// </summary>
        private static readonly Type[] allowedTypes = { typeof(ModelInfo), typeof(ARModelInfo), typeof(ACVector3), typeof(ACQuaternion) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (Type allowed in allowedTypes)
            {
                if (allowed.FullName == typeName)
                    return allowed;
            }
            throw new SerializationException("Tipo no permitido: " + typeName);
        }
    }

    //Este método se encarga de guardar el modelo que le pasemos.
    public static void Save(ModelInfo data)
    {

        BinaryFormatter bf = new BinaryFormatter();

        // File name is the model name plus ".3dp" under persistentDataPath; an existing file is
        // overwritten.
        FileStream file = File.Create(Application.persistentDataPath + "/" + data.name + ".3dp");
        bf.Serialize(file, data);
        file.Close();

    }


    //Este método se encarga de abrir un modelo previamente guardado.
    //El método load recibe el nombre del personaje que queramos cargar
    public static ModelInfo Load(string name)
    {
        Debug.Log(name);

        ModelInfo data;

        // The path is built from the name as Save writes it, like LoadAR.
        if (File.Exists(Application.persistentDataPath + "/" + name + ".3dp"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new ModelInfoBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/" + name + ".3dp", FileMode.Open);

            try
            {
                data = (ModelInfo)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }

        }
        else
        {

            ACVector3 positions = new ACVector3(0, 0, 0);

            // Returns default data with zero position, scale 1 and an all-zero quaternion when no
            // file exists.
            ACQuaternion rotations = new ACQuaternion(0, 0, 0, 0);

            ACVector3 scales = new ACVector3(1, 1, 1);



            data = new ModelInfo(name, positions, rotations, scales);
        }



        return data;

    }

    //Este método se encarga de guardar el modelo que le pasemos.
    public static void SaveAR(ARModelInfo data)
    {

        BinaryFormatter bf = new BinaryFormatter();

        FileStream file = File.Create(Application.persistentDataPath+"/" + data.name + ".3dp");
        bf.Serialize(file, data);
        file.Close();



    }


    //Este método se encarga de abrir un modelo previamente guardado.
    //El método load recibe el nombre del personaje que queramos cargar
    public static ARModelInfo LoadAR(string name)
    {
        Debug.Log(Application.persistentDataPath + "/" + name + ".3dp");

        ARModelInfo data;

        if (File.Exists(Application.persistentDataPath + "/" + name + ".3dp"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new ModelInfoBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/" + name + ".3dp", FileMode.Open);

            try
            {
                data = (ARModelInfo)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }

        }
        else
        {
            Debug.Log("No existe el 3dp de AR");

            ACVector3 positions = new ACVector3(0, 0, 0);

            ACQuaternion rotations = new ACQuaternion(0, 0, 0, 0);

            // With no saved file, AR models start at scale 0.002 with markerIndex -1.
            ACVector3 scales = new ACVector3(.002f, .002f, .002f);

            int markerIndex = -1;

            data = new ARModelInfo(name, positions, rotations, scales, markerIndex);
        }



        return data;

    }


}

[System.Serializable]
public class ModelInfo
{

    public ModelInfo(string nameVar, ACVector3 positionsVar, ACQuaternion rotationsVar, ACVector3 scalesVar)
    {
        name = nameVar;
        positions = positionsVar;
        rotations = rotationsVar;
        scales = scalesVar;


    }

    public string name;

    public ACVector3 positions;
    public ACQuaternion rotations;
    public ACVector3 scales;




}

//Se utiliza esta clase para guardar el path del modelo y su posición rotación y escala.
[System.Serializable]
public class ARModelInfo
{

    public ARModelInfo(string nameVar, ACVector3 positionsVar, ACQuaternion rotationsVar, ACVector3 scalesVar, int mrkIndex)
    {
        name = nameVar;
        positions = positionsVar;
        rotations = rotationsVar;
        scales = scalesVar;
        markerIndex = mrkIndex;


    }

    public string name;

    public ACVector3 positions;
    public ACQuaternion rotations;
    public ACVector3 scales;
    public int markerIndex;




}


[System.Serializable]
public class ACQuaternion
{

    public float x;
    public float y;
    public float z;
    public float w;

    public ACQuaternion(float vX, float vY, float vZ, float vW)
    {
        x = vX;
        y = vY;
        z = vZ;
        w = vW;

    }

    public void ToQuaternionSerializable(Quaternion q)
    {



        x = q.x;
        y = q.y;
        z = q.z;
        w = q.w;
    }


}
