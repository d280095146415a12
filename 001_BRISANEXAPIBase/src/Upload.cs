using System;






namespace BRISANEX.API.Base

{
    /*Esta clase encapsula toda la información que debe ser transmitida a la web, específicamente al link especificado. Aquí se especifican todos los valores que deben ser recibidos por el servidor al que se hace la petición POST.

    0. Action: acción que se realizará a continuación en el servidor (validar, añadir, editar, eliminar, baja, etc.), cada valor de action lanza una consulta diferente. En este caso la acción es subir_mensaje (lo que se realiza en todos los casos actualmente, porque estamos subiendo datos a la web correspondiente)

    1. Client_name: nombre del cliente de BRISANEX que está subiendo los datos al servidor.

    2. Client_ip: dirección IP del cliente que está efectuando la solicitud de subida.

    3. Code: código de usuario + clave = el código de autenticación proporcionado a cada usuario es GENÉRICO*. Para diferenciarlo de un código propio de ciertos servidores/webs se posiciona a continuación de él una clave que es única de cada usuario. De este modo sirve como código de autenticación de la persona que navega la página, y a su vez sirve para darle acceso a ella a cualquier otro servidor que tenga el mismo código.

    4. Account y password: usuario y clave de acceso al correo que se esté utilizando.

    5. Tot_messages_number: número total de mensajes que se transmitirán validamente al servidor (recordar que en los mensajes hay algunos de chequeo que no transmiten información acerca de las operaciones efectuadas).

    6. Expected_chunks_number: número total de mensajes operativos (esto se mencionó antes) pero separados en chunks (también se habló sobre ellos).

    8. Email: email del usuario actual, el que está realizando la operación de subida.

    9. F_name : nombre de fichero.

    10. Ordinal: identificador para almacenar cada fichero (al que se le asigna al crearlo en el cliente).

    11. Chunk_msgs_number: mensajes que conforman el chunk enviado por el cliente.

    12. Result: resultado de la operación.



    Para el caso de la subida de ficheros al servidor también se envían datos que identifican al fichero.*/



    public class Upload

    {

        [AAction]

        public string action { get; set; }
        [AClient_name]

        public string client_name { get; set; }
        [AClient_ip]

        public string client_ip { get; set; }
        [ACode]

        public string Code { get; set; }
        [AAccount]

        public string account { get; set; }
        [APassword]

        public string password { get; set; }
        [ATot_messages_number]

        public string tot_messages_number { get; set; }

        [AExpected_chunks_number]
        public string expected_chunks_number { get; set; }

        [AEmail]

        public string email { get; set; }
        [AF_name]

        public string f_name { get; set; }
        [AOrdinal]

        public string ordinal { get; set; }

        [AChunk_msgs_number]
        public string chunk_msgs_number { get; set; }

        [AResult]

        public string result { get; set; }

    }

}
