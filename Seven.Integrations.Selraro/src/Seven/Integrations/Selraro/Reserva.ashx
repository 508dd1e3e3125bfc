<%@ WebHandler Language="C#" Class="Seven.Integrations.Selraro.Reserva" %>
